/*
 * Clickable label in the interface bar that selects the shop type. A primary click steps forward
 * through Floor, Food, Clothing and Electronics, and any other button steps back, wrapping at both
 * ends. Each change updates the text and colour and sets Game.updateInterface.
 */
using System;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Input;

namespace game
{	
	public class ShopTypeButton : TextSprite
	{
		public string Name;
		public decimal value;
		public ShopType ShopType;

		public ShopTypeButton(Point coordinates) : base(" ", new SdlDotNet.Graphics.Font("FreeSans.ttf", 20), Shop.ShopBGColor(ShopType.Clothing), coordinates)
		{
			ShopType = ShopType.Clothing;
			Text = ""+ShopType;
		}
		
		public override void Update(MouseButtonEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");
			// Mouse coordinates are made relative to Game.interfaceBar before being tested against
			// this sprite's bounds.
			Point position = new Point(args.Position.X - Game.interfaceBar.Position.X, args.Position.Y - Game.interfaceBar.Position.Y);
			if (IntersectsWith(position))
			{
				if (args.ButtonPressed)
				{
					if (args.Button == MouseButton.PrimaryButton)
						GoForward();
					else
						GoBackwards();
				}
				else
					BeingDragged = false;
			}
 			
		}
		
		public void SetShopType(ShopType shopType)
		{
			ShopType = shopType;
			Update();
		}
		
		public void GoBackwards()
		{
			int newType = ((int)ShopType-1);
			// The wrap skips Nothing and Wall: stepping back from Floor lands on Electronics.
			if (newType < (int)ShopType.Floor)
				newType = (int)ShopType.Electronics;
			ShopType = (ShopType)newType;
			Update();
		}

		public void GoForward()
		{
			int newType = ((int)ShopType+1);
			if (newType > (int)ShopType.Electronics)
				newType = (int)ShopType.Floor;
			ShopType = (ShopType)newType;
			Update();
		}

		private void Update()
		{
			 Text = ""+ShopType;
			 Color = Shop.ShopBGColor(ShopType);
			 Game.updateInterface = true;
		}
	}
}
