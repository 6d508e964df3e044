/*
 * A popup for buying hearts. Open shows the panel with its animation, and in the lobby it also
 * registers Close for the Esc key and hides the field. Close only plays the hide animation, and
 * Hide is what actually deactivates the panel. Charge_Gem spends 25 gems for 3 hearts, or opens
 * the shop when that spend fails. Charge_Ad starts a video whose callback, RewardVideo, grants one
 * heart.
 */
using UnityEngine;
using UnityEngine.UI;


public class HeartConfirm : MonoSingleton<HeartConfirm>
{
    [SerializeField]
    Text Text_Gem;

    [SerializeField]
    GameObject Panel;

    [SerializeField]
    Animator thisAnim;

    bool isOpen;

    void Awake()
    {
        // The shown price must match the 25 gems spent in Charge_Gem; change both together.
        Text_Gem.text = 25.ToString();
    }

    /// <summary>
    /// 하트 구매창 켜규기     인터페이스 : key - Esc
    /// </summary>
    public void Open()
    {
        if (!GameSetting.isGaming)
        {
            MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
            MonoSingleton<LobbyManager>.instance.HideFieldAndBackground();
        }
        isOpen = true;
        Panel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0);
    }
    public void Close()
    {
        // Esc and field handling happen only outside a game, mirroring Open, so the two calls stay
        // paired.
        if (!isOpen)
            return;
        isOpen = false;
        if (!GameSetting.isGaming)
        {
            MonoSingleton<EscapeKey>.instance.RemoveAction();
            MonoSingleton<LobbyManager>.instance.ShowFieldAndBackground();
        }
        thisAnim.Play(AnimHash.Hide, 0, 0);
    }
    public void Hide()
    {
        Panel.SetActive(false);
    }

    public void Charge_Ad()
    {
        AdVideoManager.instance.PlayVideo(new EventDelegate(RewardVideo), "Continu");
        Close();
    }
    public void RewardVideo()
    {
        MonoSave<UData_Info>.main.GainHeart(1);
        Close();
    }

    /// <summary>
    /// When SpendGem returns false the shop opens instead and no hearts are granted.
    /// </summary>
    public void Charge_Gem()                // 젬으로 하트 구입
    {
        if (MonoSave<UData_Info>.main.SpendGem(25, GemLogType.Using_Heart))
        {
            MonoSave<UData_Info>.main.GainHeart(3);     // 3개를 얻습니다.
            if (!GameSetting.isGaming)
                MonoSingleton<LUI_TopInfo>.instance.Refresh_Heart();
            Close();
        }
        else
        {
            ShopManager.instance.Open(true);


            Close();
        }
    }
}
