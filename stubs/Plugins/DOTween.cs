/*
 * Plain stand-in for the DOTween tweening library: the game's code only opens its namespace with a
 * using and calls nothing in it, so the namespace holds one unused internal type.
 */
namespace DG.Tweening
{
    internal static class Unused { }
}
