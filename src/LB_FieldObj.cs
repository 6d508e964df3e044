/*
 * Plays a spring bounce on a lobby field object. A new bounce during one restarts at 25% of the
 * clip, and EndSpring disables the animator until the next bounce.
 */
using UnityEngine;

public class LB_FieldObj : MonoSingleton<LB_FieldObj>
{
	[SerializeField] Animator thisAnim;

	bool isSpring;

	void Awake() {
		thisAnim.enabled = false;
	}


	public void AllSpringAnim() {
		thisAnim.enabled = true;

		if( isSpring ) {
			thisAnim.Play( AnimHash.Spring, 0, 0.25f );
		} else {
			thisAnim.Play( AnimHash.Spring, 0, 0f );
		}
		isSpring = true;
	}

	public void EndSpring() {
		isSpring = false;
		thisAnim.enabled = false;
	}
}
