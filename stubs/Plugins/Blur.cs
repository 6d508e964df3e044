/*
 * Plain stand-in for the Standard Assets Blur camera effect: nothing is drawn; the component keeps
 * its enabled flag and blurSpread.
 */
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour
    {
        public float blurSpread = 0.6f;
    }
}
