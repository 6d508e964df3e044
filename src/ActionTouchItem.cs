/*
 * A single tap marker: Show activates it at a world point, replays its animation from the start
 * and tints it by touch type; Hide deactivates it.
 */
using UnityEngine;

public class ActionTouchItem : MonoBehaviour {
	[SerializeField]
	private GameObject thisObj;
	[SerializeField]
	private Transform thisTrans;
	[SerializeField]
	private Animator thisAnim;
	[SerializeField]
	private SpriteRenderer thisSprite;

	//************************************
	//Unity Show
	//************************************
	public void Show(Vector2 _pos, TouchType _type){
		thisObj.SetActive (true);
		thisTrans.position = _pos;
		thisAnim.Play (AnimHash.Play, 0, 0f);
		// Types other than Move, Attack and Use keep the tint from the previous use.
		switch (_type) {
		case TouchType.Move:
			thisSprite.color = new Color (0.48627f, 0.8313f, 1f);
			break;

		case TouchType.Attack:
			thisSprite.color = new Color (1f, 0.1019f, 0.1019f);

			break;

		case TouchType.Use:
			thisSprite.color = new Color (0.8313f, 1f, 0.48627f);
			break;
		}
	}
	public void Hide(){
		thisObj.SetActive (false);
	}
}
