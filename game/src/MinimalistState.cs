/*
 * States Minimalist steps through: spawn, entering, searching for and visiting each shop kind,
 * following, Laundering, anger and leaving.
 */
namespace game
{
    public enum MinimalistState
    {
        New,
        Entering,
        Laundering,
        Eating,
        LookingForFood,
        Clothing,
        LookingForClothes,
        Follow,
        Electronicing,
        LookingForElectronics,
        Angry,
        Exiting
    }
}
