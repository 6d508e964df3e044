/*
 * Shows the free-capture panel and refreshes its count and refill timer once a second while open.
 * Open registers Close with the escape handler, starts the refresh loop and hides the lobby field;
 * Close undoes each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrisonCanvas : MonoBehaviour
{
    [SerializeField] GameObject Panel;

    [SerializeField] Text Text_FreePrisonCount;
    [SerializeField] Text Text_FreePrisonMaxCount;
    [SerializeField] Text Text_FreePrisonTime;

    Coroutine coroutine;

    private void Awake()
    {
        // The maximum is always shown as 1, the same count at which Refresh_FreePrison shows MAX.
        Text_FreePrisonMaxCount.text = StringMaker.Append(" / ", 1.ToString());
    }

    public void Open()
    {
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Panel.SetActive(true);

        coroutine = StartCoroutine(IERefresh_FreePrison());

        MonoSingleton<LobbyManager>.instance.HideFieldAndBackground();
    }

    public void Close()
    {
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        MonoSingleton<LobbyManager>.instance.ShowFieldAndBackground();

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        Panel.SetActive(false);
    }

    public void Refresh_FreePrison()
    {
        MonoSave<UData_Info>.main.CheckingFreePrisonTime();
        int freePrison = MonoSave<UData_Info>.main.FreePrison;
        Text_FreePrisonCount.text = freePrison.ToString();

        if (freePrison >= 1)
        {
            Text_FreePrisonTime.text = "MAX";
        }
        else
        {
            int sec = MonoSave<UData_Info>.main.GetFreePrisonSec();
            if (sec > 0)
            {
                // Example: 125 seconds gives min 2 and sec 5, shown as 02:05.
                int min = (int)((float)sec / 60.0f);
                sec -= min * 60;

                Text_FreePrisonTime.text = StringMaker.Append(min.ToString("00"), ":", sec.ToString("00"));
            }
            else
            {
                // A zero or negative remainder is also shown as MAX.
                Text_FreePrisonTime.text = "MAX";
            }
        }
    }

    IEnumerator IERefresh_FreePrison()
    {
        while (true)
        {
            Refresh_FreePrison();

            yield return new WaitForSeconds(1.0f);
        }
    }
}
