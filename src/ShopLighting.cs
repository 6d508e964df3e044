/*
 * Staggers a shop light animation by turning its Animator off on enable and back on after a delay.
 */
using UnityEngine;

public class ShopLighting : MonoBehaviour
{
    [SerializeField]
    Animator thisAnim;
    [SerializeField]
    int DelayType;
    void OnEnable()
    {
        thisAnim.enabled = false;
        // The delay is DelayType times 0.25 seconds, so 0 starts at once and 2 waits 0.5 seconds.
        Invoke("Play", DelayType * 0.25f);
    }

    void Play()
    {
        thisAnim.enabled = true;
    }
}
