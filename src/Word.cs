/*
 * One pooled speech bubble. Show places it, swaps its word sprite, shows or hides the balloon by
 * alpha, and plays the animator state named by _anyType; Hide just deactivates it.
 */
using UnityEngine;

public class Word : MonoBehaviour
{
	const float _TransitionTime = 0.2f;
	const float _Duration = 1f;

	[SerializeField] Animator thisAnimator;
	[SerializeField] GameObject thisGobj;
	[SerializeField] Transform thisTrans;
	[SerializeField] SpriteRenderer WordSR;
	[SerializeField] SpriteRenderer BalloonSR;



	/// <summary>
	/// Parents the bubble under the pool's root and starts it hidden.
	/// </summary>
	public void Init( Transform parent ) {
		thisTrans.parent = parent;
		Hide();
	}

	public void Show( Vector2 _pos, Sprite _sprite, string _anyType, bool _hasBalloon = true ) {
		thisTrans.position = _pos;

		if( _hasBalloon ) {
			BalloonSR.color = new Vector4( 1,1,1,1 );
		} else {
			BalloonSR.color = new Vector4( 1,1,1,0 );
		}

		WordSR.sprite = _sprite;
		thisGobj.SetActive( true );

		thisAnimator.Play ( _anyType );
}

	public void Hide() {
		thisGobj.SetActive( false );
	}

}
