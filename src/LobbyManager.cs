/*
 * Switches the lobby view on and off by toggling its background, field and UI objects together
 * with the middle camera.
 */
using UnityEngine;

public class LobbyManager : MonoSingleton<LobbyManager> {
    [SerializeField] private GameObject BackgroundObj;
    [SerializeField] private GameObject FieldObj;
    [SerializeField] private GameObject LobbyUIObj;

    public void ShowFieldAndBackground() {
        BackgroundObj.SetActive(true);
        FieldObj.SetActive(true);
        LobbyUIObj.SetActive(true);
        // Refresh runs after the field is reactivated, so the field characters are refreshed each
        // time the lobby reappears.
        MonoSingleton<LB_FieldChars>.instance.Refresh();
        MonoSingleton<LB_Camera>.instance.ShowMidCamera();
    }
    public void HideFieldAndBackground() {
        BackgroundObj.SetActive(false);
        FieldObj.SetActive(false);
        LobbyUIObj.SetActive(false);
        // Hiding skips the refresh; it happens on the next show.
        MonoSingleton<LB_Camera>.instance.HideMidCamera();
    }
}
