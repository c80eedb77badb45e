/*
 * Yellow label showing "$" plus the Mall's cost for the shop type picked on Game.ShopTypeButton;
 * it is set at creation and rebuilt on every tick, so it follows button changes.
 */
using System;
using System.Drawing;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Core;
using SdlDotNet.Input;

namespace game
{	
	public class CostText : TextSprite
	{
		public CostText(Point coordinates) : base(" ", new SdlDotNet.Graphics.Font("FreeSans.ttf", 20), Color.Yellow, coordinates)
		{
			Text = "$"+Game.Mall.GetShopCost(Game.ShopTypeButton.ShopType);
		}
		
		public override void Update(TickEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");
			base.Update(args);	
			Text = "$"+Game.Mall.GetShopCost(Game.ShopTypeButton.ShopType);
		}
	}
}
