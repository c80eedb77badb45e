/*
 * The two shopper kinds; each name also selects the sprite image file.
 */
namespace game
{
	public enum MinimalistType
	{
		Female,
		Male,
	}
}
