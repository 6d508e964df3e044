/*
 * The offer to quit that EscapeKey opens when its stack is empty and ads are not removed: the
 * panel shows with the native end ad, and registers Close for the Esc key, so a second press
 * cancels. Btn_Quit ends the game through EscapeKey. Close hides the ad and plays the hide
 * animation, and Hide is what deactivates the panel.
 */
using UnityEngine;

public class Endpopup : MonoSingleton<Endpopup>
{
    [SerializeField] GameObject Panel;
    [SerializeField] Animator thisAnim;

    public void Open()
    {
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Panel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0);
        AdmobManager.instance.ShowEndAd();
    }

    public void Close()
    {
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        AdmobManager.instance.HideEndAd();
        thisAnim.Play(AnimHash.Hide, 0, 0);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }

    public void Btn_Quit()
    {
        MonoSingleton<EscapeKey>.instance.EndGame();
    }
}
