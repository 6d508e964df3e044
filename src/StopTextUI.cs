/*
 * Shows a text popup that pauses the game for an event object. Show stops the game, fills the text
 * from a common text code and remembers the object. Hide resumes play and marks that object
 * Inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class StopTextUI : MonoSingleton<StopTextUI> {
	[SerializeField] private GameObject innerGobj;
	[SerializeField] private Text text;
	[SerializeField] private Animator thisAnim;


	private GO_EventObj eventObj;

	public void Show(GO_EventObj _eventObj, int textCode) {
        for (int i = 0; i < ImageDescription.Length; i++)
        {
            ImageDescription[i].SetActive(false);
        }

        switch (textCode)
        {
            // Code 62 also shows the first description image; every other code shows none.
            case 62:
                ImageDescription[0].SetActive(true);
                break;
        }

		GameSetting.IsGameStop = true;
		Time.timeScale = 0;
		eventObj = _eventObj;

		text.text = LoadTextData.Get_Common(textCode);
		innerGobj.SetActive(true);
		thisAnim.Play(AnimHash.Show, 0, 0f);
	}

	public void Hide() {
		GameSetting.IsGameStop = false;
		Time.timeScale = 1;
		innerGobj.SetActive(false);
		// Needs a prior Show, because eventObj is only set there.
		eventObj.SetState(EventObjState.Inactive);
	}
    [SerializeField] private GameObject[] ImageDescription;
}
