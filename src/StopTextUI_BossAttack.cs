/*
 * Loops a boss hit animation with a warning that shows for 1.3 seconds and hides for 1.7. Realtime
 * waits keep it running while the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class StopTextUI_BossAttack : MonoBehaviour {
    [SerializeField] private Animator BossAnim;

    [SerializeField] private Animator WarningAnim;

    [SerializeField] private GameObject WarningGobj;

    void OnEnable()
    {
        // A new loop starts with each enable.
        StartCoroutine(IEShow());
    }

    private IEnumerator IEShow()
    {
        while (true)
        {
            BossAnim.Play(AnimHash.Hit0, 0, 0f);

            WarningGobj.SetActive(true);
            WarningAnim.Play(AnimHash.Show, 0, 0f);
            yield return new WaitForSecondsRealtime(1.3f);

            WarningGobj.SetActive(false);
            yield return new WaitForSecondsRealtime(1.7f);
        }
        
    }
}
