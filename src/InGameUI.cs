/*
 * Holds scene-wide references to the alert, tutorial area and countdown, and shows Gobj_UDG only
 * in the Unlimited game type.
 */
using UnityEngine;

public class InGameUI : MonoSingleton<InGameUI> {

    public InGameUI_Alert	Alert;
    public TutorialActionArea	TutorialActionArea;
    public CountDown		Countdown;

    [SerializeField]
    private GameObject		Gobj_UDG;

    private void Awake()
    {
	if(GameSetting.gameType == GameType.Unlimited)
	    Gobj_UDG.SetActive(true);
	else
	    Gobj_UDG.SetActive(false);
    }

}
