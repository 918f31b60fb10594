/*
 * Explicit values matching Android's Gravity constants, for example TOP 48 and BOTTOM 80.
 */
namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = 48, BOTTOM = 80, LEFT = 3, RIGHT = 5, CENTER_HORIZONTAL = 1
    }
}
