/*
 * Opens and closes the lobby hero list panel, hiding the lobby field and background while it is
 * shown and exposing isOpen to other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class LUI_HeroList : MonoSingleton<LUI_HeroList>{

    [SerializeField] private GameObject Panel;
    public bool isOpen;

    #region OPEN & CLOSE
    /// <summary>
    /// 히어로 리스트 열기
    /// </summary>
    public void Open()
    {
        isOpen = true;
        // Close pops one escape action, so every Open needs exactly one matching Close.
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Panel.SetActive(true);
        MonoSingleton<LobbyManager>.instance.HideFieldAndBackground();
    }
    /// <summary>
    /// 히어로 리스트 닫기
    /// </summary>
    public void Close()
    {
        isOpen = false;
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        MonoSingleton<LobbyManager>.instance.ShowFieldAndBackground();
        Panel.SetActive(false);
    }
    #endregion
}
