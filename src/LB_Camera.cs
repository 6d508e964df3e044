/*
 * Zooms the lobby camera in and out by animation while fading a blur on the middle camera. ZoomIn
 * and ZoomOut start the animations and a blur coroutine, and End_ZoomIn and End_ZoomOut settle the
 * final state. Only one blur coroutine runs at a time, so two fades never fight over blurSpread.
 */
using UnityEngine;
using System.Collections;

public class LB_Camera : MonoSingleton<LB_Camera>
{
	const float animTime = 0.33f;

	Coroutine coroutine;

	[SerializeField] Camera midCamera;
	[SerializeField] Camera mainCamera;

	[SerializeField] Animator thisAnim;
	public           bool     isZoomIn = false;

	const float zoomSize = 8f;

	[SerializeField]
	UnityStandardAssets.ImageEffects.Blur midBlur;

	[SerializeField] Animator MainBtnCanvasAnim;

	void Awake() {

	}





	public void ToggleZoom() {
		if( isZoomIn ) {
			ZoomOut();
		} else {
			ZoomIn();
		}
	}

	public void ZoomOut() {
		isZoomIn = false;
		thisAnim.Play( AnimHash.Out, 0, 0.0f );
		MainBtnCanvasAnim.Play( AnimHash.Out, 0, 0.0f );

		if( coroutine != null ) StopCoroutine( coroutine );
		coroutine = StartCoroutine( InCreaseBlur() );

	}

	public void ZoomIn() {
		isZoomIn = true;
		thisAnim.Play( AnimHash.In, 0, 0.0f );

		MainBtnCanvasAnim.Play( AnimHash.In, 0, 0.0f );

		if( coroutine != null ) StopCoroutine( coroutine );
		coroutine = StartCoroutine( DecreaseBlur() );
	}

	IEnumerator DecreaseBlur() {
		midBlur.enabled = true;
		// tempT counts down from 0.33 and Lerp clamps it, so the spread falls from under 0.165 to
		// 0; for example, 0.2 left gives 0.1.
		float tempT = animTime;
		while( true ) {
			yield return null;
			if( tempT <= 0f ) {
				break;
			}
			tempT -= Time.deltaTime;

			midBlur.blurSpread = Mathf.Lerp( 0.0f, 0.5f, tempT );
		}
	}

	IEnumerator InCreaseBlur() {
		midBlur.enabled = true;
		float tempT = animTime;
		while( true ) {
			yield return null;
			if( tempT <= 0f ) {
				break;
			}
			tempT -= Time.deltaTime;
			
			// Moves the other way: 0.2 left gives 0.4, and the spread ends at 0.5.
			midBlur.blurSpread = Mathf.Lerp( 0.5f, 0.0f, tempT );
		}
	}

	public void End_ZoomOut() {
		isZoomIn = false;
		midBlur.enabled = true;

		thisAnim.Play( AnimHash.Idle, 0, 0.0f );
		// Both cameras return to size 8.
		midCamera.orthographicSize = zoomSize;
		mainCamera.orthographicSize = zoomSize;
	}

	public void End_ZoomIn() {
		isZoomIn = true;

		// The blur is switched off once the camera is fully zoomed in.
		midBlur.enabled = false;
	}

	public void ShowMidCamera() {
		midCamera.enabled = true;
		midBlur.enabled = true;
	}

	public void HideMidCamera() {
		midCamera.enabled = false;
		midBlur.enabled = false;
	}
}
