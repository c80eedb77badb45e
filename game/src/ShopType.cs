/*
 * Kinds of grid cell; Floor through Electronics are the ones ShopTypeButton cycles through.
 */
namespace game
{	
	public enum ShopType
	{
		Nothing,
		Wall,
		Floor,
		Food,
		Clothing,
		Electronics,
	}
}
