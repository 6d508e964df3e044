/*
 * A Button with a press animation that cancels if the pointer slides off. A press starts the
 * animation, leaving cancels it, and re-entering resumes it. A release without leaving plays Up
 * and the click sound. EndAnim, an animation event, clears the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LB_Button : Button,  IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	bool isDown;
	bool isUp;
	bool isNoneExit;

	Animator thisAnim;
	RectTransform childTrans;

	public int SoundIdxs = (int)SoundType.Btn_Up;

	bool isAble = true;

	public int idx = -1;

	void Awake() {
		thisAnim = GetComponent<Animator>();
		thisAnim.enabled = true;

		childTrans = transform.GetChild(0).GetComponent<RectTransform>();

		// Outside battle, each button registers with the lobby tutorial and reports its clicks to
		// it by index.
		if( !GameSetting.isGaming ) {
			idx = LobbyTutorial.instance.AddItem( this );

			onClick.AddListener( ()=> {
				actionClick();
			});

		}
	}

	/// <summary>
	/// isAble blocks the press animation, and interactable blocks the click.
	/// </summary>
	public void SetEnable( bool _isAble ) {
		isAble = _isAble;
				interactable = _isAble;
	}

	void OnEnable() {
		base.OnEnable();
		// Resets the child's scale in case the button was disabled partway through an animation.
		childTrans.localScale = Vector3.one;
	}

	void IPointerDownHandler.OnPointerDown( PointerEventData eventData ) {
		if( !isAble ) { return; }
		isDown = true;
		isUp = false;
		isNoneExit = true;

		thisAnim.Play( AnimHash.Down, 0, 0.0f );
	}

	void IPointerEnterHandler.OnPointerEnter( PointerEventData eventData ) {
		if( isDown ) {
			isUp = false;
			isNoneExit = true;

			thisAnim.Play( AnimHash.Down, 0, 0.0f );
		}
	}

	void IPointerUpHandler.OnPointerUp( PointerEventData eventData ) {
		if( isNoneExit ) {
			
			//  정상작동
			isUp = true;
			thisAnim.Play( AnimHash.Up, 0, 0.0f );

			SoundManager.instance.PlayOneShot( SoundIdxs );
		}
	}

	void IPointerExitHandler.OnPointerExit( PointerEventData eventData ) {
		// After a release, leaving does not play Cancel.
		if( isUp ) {
			return;
		}
		if( isDown ) {
			isNoneExit = false;
			thisAnim.Play( AnimHash.Cancel, 0, 0.0f );
		}
	}


	//  애니메이션 이벤트
	public void EndAnim() {
		isDown = false;
	}

	public void StartAnim() {
		thisAnim.Play( AnimHash.Up, 0, 0.0f );
	}

	void actionClick() {
		LobbyTutorial.instance.CompleteAction( idx );
	}
}
