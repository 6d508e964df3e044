/*
 * Chooses the Image sprite for the current language in Awake, before the first frame; any language
 * without its own case gets En_Base.
 */
using UnityEngine;

public class Localizing_UI_Image : MonoBehaviour {

	[SerializeField]
	Sprite En_Base, Jp, Cn_a, Cn_b;

	void Awake () {	
		switch(Setting.nowLanguage){
		case LanguageType.jp:
			gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = Jp;
			break;
		case LanguageType.caa:
			gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = Cn_a;
			break;
		case LanguageType.cab:
			gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = Cn_b;
			break;
		default:
			gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = En_Base;
			break;

		}
	}
}
