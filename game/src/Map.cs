/*
 * Grid walkability test for the shopper in CurrentMinimalist: getMap returns -1 for cells outside
 * columns 0-79 and rows 0-54, or cells its CanEnter refuses, and 1 otherwise.
 */
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Core;
using SdlDotNet.Input;

namespace game
{	
	public class Map
	{
		public static Minimalist CurrentMinimalist;
		
		
		public static int getMap(int x, int y)
		{
			const int maxHeight = 54;
			const int maxWidth = 79;

			if(x < 0 || x > maxWidth)
				return -1;
			if(y < 0 || y > maxHeight)
				return -1;
				
			if (!CurrentMinimalist.CanEnter(Game.Mall.ShopsArray[x,y]))
				return -1;
			
			return 1;
		}
	}
}
