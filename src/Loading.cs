/*
 * Keeps one loading overlay alive across scene loads and lets callers show it, change its message
 * and hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
	[SerializeField] private GameObject panel;
	[SerializeField] private Text text;
	public static Loading instance;
	private void Awake(){
		// A second copy destroys itself, so instance keeps pointing at the first one.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	public void Show(){
		// The message is reset on every Show, so text from an earlier SetText does not carry over.
		text.text = "Loading...sample.example";
		panel.SetActive (true);
	}
	public void SetText(string _s){
		text.text =_s;
	}
	public void Hide(){
		panel.SetActive (false);
	}
}
