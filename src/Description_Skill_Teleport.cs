/*
 * Loops a teleport skill preview for as long as the object is enabled. Each cycle resets three
 * characters, waits 0.8 s, starts them 0.25 s and then 0.2 s apart, and holds for 2 s, about 3.25
 * s in all. The waits use real time, so the preview runs while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Description_Skill_Teleport : MonoBehaviour
{
    [SerializeField]
    private Description_Skill_Teleport_Char[] TeleChar;

    /// <summary>
    /// Unity stops an object's coroutines when it is deactivated, so each enable starts exactly one
    /// fresh loop from the reset step.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(IEAnim());
    }

    IEnumerator IEAnim()
    {
        while (true)
        {
            TeleChar[0].Reset();
            TeleChar[1].Reset();
            TeleChar[2].Reset();
            yield return new WaitForSecondsRealtime(.8f);
            TeleChar[0].StartAnim();
            yield return new WaitForSecondsRealtime(.25f);
            TeleChar[1].StartAnim();
            yield return new WaitForSecondsRealtime(.2f);
            TeleChar[2].StartAnim();
            yield return new WaitForSecondsRealtime(2);
        }
    }
}
