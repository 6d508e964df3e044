/*
 * Shows and animates the tutorial's pointing hand. Show places and rotates it for the step type,
 * and Drag loops a move from one point to another. Both Show and Hide stop any running drag loop
 * first.
 */
using UnityEngine;
using System.Collections;

public class LobbyTutorialHand : MonoBehaviour {

	[SerializeField]
	RectTransform Rect_hand;

	[SerializeField]
	Animator Anim_hand;

	Coroutine coroutin;

	const float speed = 1.2f;

	public void Show(Vector3 _pos, TutorialType _type)
	{
		if (coroutin != null) {
			StopCoroutine (coroutin);
			coroutin = null;
		}

		Rect_hand.position = _pos;
		Rect_hand.gameObject.SetActive (true);

		float rot = 40;

		switch (_type) {
		case TutorialType.LB_Btn_Heros_Close:
		case TutorialType.LB_Btn_Prison_Close:
		case TutorialType.LB_Btn_HeroInfo_Close:
		case TutorialType.LB_Btn_HeroInfo_Pick_Close:
		case TutorialType.LB_Btn_HeroInfo_Pick_List_Close:
			
			rot = -40;
			break;
		case TutorialType.LB_Btn_Heros:
		case TutorialType.LB_Btn_Prison:
			rot = 120;
			break;
		case TutorialType.DeckItem_Drag:

			rot = 30;
			break;

		default:
			rot = 40;
			break;
		}
		// Close buttons tilt the hand to -40 degrees, the hero and prison buttons to 120, drags to
		// 30, and everything else to 40.
		Rect_hand.rotation = Quaternion.Euler (0, 0, rot);

		Anim_hand.Play (AnimHash.Idle,0,0);
	}

	public void Hide()
	{
		if (coroutin != null) {
			StopCoroutine (coroutin);
			coroutin = null;
		}
		Rect_hand.gameObject.SetActive (false);
	}

	public void Drag(Vector3 _sPos, Vector3 _ePos)
	{
		Show (_sPos, TutorialType.DeckItem_Drag);
		// Show has already stopped the previous loop, so only one drag coroutine runs at a time.
		coroutin = StartCoroutine (IEDrag(_sPos, _ePos));
	}

	IEnumerator IEDrag(Vector3 _sPos, Vector3 _ePos)
	{
		// Each cycle lasts about 2.8 seconds plus frame time: a 0.8 s pause, a 1.2 s lerp from
		// start to end, then 0.5 s before and 0.5 s after the hide animation.
		while (true) {
			Rect_hand.position = _sPos;

			Anim_hand.Play (AnimHash.Show, 0, 0);

			yield return new WaitForSeconds (0.8f);

			float _time = 0;
			while (_time < speed) {
				Rect_hand.position = Vector3.Lerp (_sPos, _ePos, _time / speed);
				_time += Time.deltaTime;

				yield return null;
			}

			yield return new WaitForSeconds (0.5f);

			Anim_hand.Play (AnimHash.Hide, 0, 0);

			yield return new WaitForSeconds (0.5f);
		}
	}
}
