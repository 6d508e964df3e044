/*
 * Prepares the lobby scene on load: it runs the loaders and scene setups in order, clears leftover
 * escape actions, then after 0.6 seconds starts the music and lifts the touch blocker.
 */
using UnityEngine;
using UnityEngine.UI;

public class LUI_Initialization : MonoBehaviour{

    public GameObject blockTouchPanel;

    private void Awake()
    {
        LoadManager.Init();
        MonoSingleton<LB_Mountains>.instance.Init();
        MonoSingleton<LB_SkyColor>.instance.Init();
        MonoSingleton<StageComposition>.instance.Init();
        MonoSingleton<EscapeKey>.instance.AllRemove();
        // Invoke finds the method by its name string, so renaming Delay_LoadComplete silently
        // stops the delayed start.
        Invoke("Delay_LoadComplete", 0.6f);
    }

    private void Delay_LoadComplete()
    {
        SoundManager.instance.PlayBGM(0);
        blockTouchPanel.SetActive(false);
    }
}
