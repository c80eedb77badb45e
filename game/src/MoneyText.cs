/*
 * Yellow label showing "$" followed by Game.Mall.Money, rebuilt on every tick after the base
 * update, so earnings from shoppers appear at once.
 */
using System;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Input;

namespace game
{	
	public class MoneyText : TextSprite
	{
		public MoneyText(Point coordinates) : base(" ", new SdlDotNet.Graphics.Font("FreeSans.ttf", 20), Color.Yellow, coordinates)
		{
			Text = "$"+Game.Mall.Money;
		}
		
		public override void Update(TickEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");
			base.Update(args);	
			Text = "$"+Game.Mall.Money;
		}
	}
}
