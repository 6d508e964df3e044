/*
 * On wake, fills the attached Text with the UI string for Code, which needs LoadTextData loaded
 * first and throws for an unknown code, then applies the game font.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localizing_UI_Text : MonoBehaviour {
	[SerializeField] private int Code;
	private void Awake(){
		GetComponent<Text> ().text = LoadTextData.Get_UI (Code);
		GetComponent<Text> ().font = FontManager.instance.GameFont;
	}
}
