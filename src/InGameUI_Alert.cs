/*
 * Shows a text alert for a set time: Show restarts the show animation, that animation's end event
 * starts a timer, and when the timer runs out the hide animation plays and its own end event
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameUI_Alert : MonoBehaviour
{
	private const float baseShowTime = 4.8f;


	[SerializeField]
	private GameObject thisGobj;
	[SerializeField]
	private Animator thisAnim;
	[SerializeField]
	private Text text;

	private Coroutine coroutine;
	private float _nTime;

	//************************************
	//show alert
	//************************************
	public void Show(string _value, float _showTime = baseShowTime){
		// Stopping the old timer keeps an earlier alert's countdown from hiding the new one too
		// soon.
		if (coroutine != null) {
			StopCoroutine (coroutine);
			coroutine = null;
		}

		_nTime = _showTime;

		text.text = _value;

		thisGobj.SetActive (true);
		thisAnim.Play (AnimHash.Show, 0, 0f);

	    SoundManager.instance.PlayOneShot(28);
    }

	IEnumerator ShowUpdate(){
		yield return new WaitForSeconds (_nTime);

		thisAnim.Play(AnimHash.Hide);
	}
	//************************************
	//anim Event
	//************************************
	public void EndAnimShow(){
		coroutine = StartCoroutine (ShowUpdate ());
	}
	public void EndAnimHide(){
		thisGobj.SetActive (false);
	}
}
