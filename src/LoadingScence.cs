/*
 * Shows the next loading tip in rotation, then starts the stored stage after three seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingScence : MonoBehaviour {

	[SerializeField]
	Text tipText;

	int minIdx = 94;
	int maxIdx = 101;

	void Start () {

		// On the first run the default is maxIdx, so the increment wraps the index to minIdx. The
		// chosen index is saved for the next load.
		int lastIdx = PlayerPrefs.GetInt ("Tip", maxIdx);
		lastIdx++;
		if (lastIdx > maxIdx) {
			lastIdx = minIdx;
		}
		PlayerPrefs.SetInt ("Tip", lastIdx);
		
		tipText.text = LoadTextData.Get_UI (lastIdx);

		StartCoroutine (IEMechanism ());
	}

	IEnumerator IEMechanism()
	{
		yield return new WaitForSeconds (3f);
		GoStage ();
	}
	   
	void GoStage(){
		LB_GameManager.instance.StartGame (GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx,GameSetting.gameType,false);
	}
}
