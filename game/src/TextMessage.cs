/*
 * Short-lived text label that skips the base update: each tick lowers LifeTime and calls Kill once
 * it drops below zero, so a lifeTime of 10 stays up for 11 ticks.
 */
using System;
using System.Drawing;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Core;
using SdlDotNet.Input;

namespace game
{	
	public class TextMessage : TextSprite
	{
		public int LifeTime;
		public TextMessage(Point coordinates, string text, int size, Color color, int lifeTime) : base(text, new SdlDotNet.Graphics.Font("FreeSans.ttf", size), color, coordinates)
		{
			LifeTime = lifeTime;
		}
		
		public override void Update(TickEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");
			LifeTime--;
            if (LifeTime < 0)
			{
				Kill();
			}
		}
	}
}
