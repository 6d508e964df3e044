/*
 * One squad hero strolling across the lobby field. Init clones the hero's Inner body once. Show
 * assigns a deck group and grid cell and layers the sprites by group, and then IEShow drops the
 * hero in. After that, SetRandomMove and MoveAnim loop: claim a free cell in LB_FieldChars, run
 * there, rest, and pick again. SpringAnim interrupts a run with a bounce.
 */
using UnityEngine;
using System.Collections;

public class LB_FieldCharItem : MonoBehaviour
{
	private const float minX	= -4.60f;
	private const float maxX	= 4.5f;
	private const float minMoveX= 1.0f;
	private const float maxMoveX= 3.5f;
	private const float speed 	= 1.5f;

	private const int orderGap	= 200;

	[SerializeField]	Transform thisTrans;
	[SerializeField]	Animator thisAnim;
	[SerializeField]	Transform childTrans;

	Transform innerTrans;
	SpriteRenderer[] sprites;
	/// <summary>
	/// Base sorting orders are recorded once, so each group offset is applied from the base and
	/// never piles up.
	/// </summary>
	int[] orgSpriteOrders;
	Vector3 orgInnerScale;
	GO_Custom thisCustom;

	public int charIdx;
	/// <summary>
	/// -1 while hidden, and the hero's deck index while shown.
	/// </summary>
	public int groupIdx;
	public int gridIdx;


	bool isRight = true;

	float goalPositionX = -1f;
	bool isMoving;
	bool isSpring;
	float _prevPos, _nTime;

	Coroutine coroutine;
	Coroutine IEShowCoroutine;

	public void Init( int _charIdx, Transform parent ) {
		charIdx = _charIdx;

		groupIdx = -1;
		gridIdx = -1;

		thisTrans.SetParent( parent );

		// Only the prefab's Inner child is cloned, so the lobby copy carries the body without the
		// rest of the prefab.
		innerTrans = Instantiate( GetCharData.instance.GetItem( _charIdx )
		                         .prefab.transform.Find( "Inner" )
		                         ).transform;
		innerTrans.SetParent( childTrans );
		innerTrans.localPosition = Vector3.zero;
		thisCustom = innerTrans.GetComponent<GO_Custom>();

		orgInnerScale = innerTrans.localScale;

		SetSpritesOrgOrder();

		gameObject.SetActive( false );
	}

	void SetSpritesOrgOrder() {

		sprites = innerTrans.GetComponentsInChildren<SpriteRenderer>();
		innerTrans.gameObject.layer = Layers.Lobby_Front;

		orgSpriteOrders = new int[ sprites.Length ];

		for( int i=0; i<orgSpriteOrders.Length; i++ ) {
			sprites[ i ].gameObject.layer = Layers.Lobby_Front;
			orgSpriteOrders[ i ] = sprites[ i ].sortingOrder;
		}
	}

	void SetSpritesOrder( UData_Hero_Item _item ) {
		for( int i=0; i<orgSpriteOrders.Length; i++ ) {
			// Group 2 with base order 5 gives 405, which keeps each hero's parts in one block
			// above the earlier groups.
			sprites[ i ].sortingOrder = orgSpriteOrders[ i ] + orderGap * groupIdx;
		}

		if( thisCustom != null ) {
			thisCustom.SetAllImage( _item, orderGap * groupIdx );
		}
	}

	public void Show( UData_Hero_Item _item, int _groupIdx, int _gridIdx, bool _isShowAnim = true ) {
		groupIdx = _groupIdx;
		gridIdx= _gridIdx;
		
		LB_FieldChars.instance.SetGridInGroupIdx( gridIdx, groupIdx );

		childTrans.localPosition = Vector3.zero;

		if( thisCustom != null ) {
			thisCustom.SetAllImage( _item, orderGap * groupIdx );
		}

		SetSpritesOrder( _item );
		// Parked far off screen until IEShow sets its real position.
		thisTrans.position = new Vector3( -1000f, 1000f, 0f );

		if( IEShowCoroutine != null ) StopCoroutine( IEShowCoroutine );
		gameObject.SetActive( true );
		IEShowCoroutine = StartCoroutine( IEShow( _isShowAnim ) );
	}

	IEnumerator IEShow( bool _isShowAnim ) {
		if( _isShowAnim ) {
			// A random delay of up to 0.65 s staggers heroes that appear together.
			yield return new WaitForSeconds( Random.Range( 0f, 0.65f ) );
		}

		thisTrans.position = new Vector3( LB_FieldChars.instance.GetGridToPos( gridIdx ), 0f, 0f );

		if( _isShowAnim ) {
			thisAnim.enabled = true;
			thisAnim.Play( AnimHash.Show, 0, 0.0f );

			SoundManager.instance.PlayOneShot( (int)SoundType.Game_HeroShow );
		} else {
			thisAnim.enabled = false;
			childTrans.localScale = Vector3.one;
		}
		
		if( Random.Range( 0f, 1f ) > 0.5f ) {
			ChangeDirection( false );
		}

		yield return new WaitForSeconds( Random.Range( 0.5f, 6f ) );
		SetRandomMove();
	}

	public void SetRandomPosition( UData_Hero_Item _item, int _groupIdx ) {
		if( groupIdx >= 0 ) {
			return;
		}
		Show( _item, _groupIdx, LB_FieldChars.instance.GetRandomGird( _groupIdx ) );
	}

	public void Check_Refresh( UData_Hero_Item _item, int _groupIdx ) {
		if( coroutine != null ) StopCoroutine( coroutine );
		// A hero already on the field is placed again without the entrance animation.
		if( groupIdx >= 0 ) {
			Show( _item, _groupIdx, LB_FieldChars.instance.GetRandomGird( _groupIdx ), false);
		} else {
			Show( _item, _groupIdx, LB_FieldChars.instance.GetRandomGird( _groupIdx ));
		}
		
	}

	public void Hide() {
		
		CancelInvoke();
		if( coroutine != null ) StopCoroutine( coroutine );

		// The old cell is not released here; LB_FieldChars.Refresh clears the whole grid before
		// placing heroes again.
		groupIdx = -1;
		gridIdx = -1;

		gameObject.SetActive( false );
	}

	public void SpringAnim() {
		if( groupIdx >= 0 ) {
			// Only a hero on the field bounces. isMoving stays true, so EndSpring starts a new
			// run.
			if( isMoving && coroutine != null ) {
				StopCoroutine( coroutine );
				coroutine = null;
			}
			
			thisAnim.enabled = true;
			// A spring during a spring restarts at 25% of the clip rather than at the start.
			if( isSpring ) {
				thisAnim.Play( AnimHash.Spring, 0, 0.25f );
			} else {
				thisAnim.Play( AnimHash.Spring, 0, 0f );
			}
			isSpring = true;
		}
	}

	public void EndSpring() {
		thisAnim.enabled = false;
		isSpring = false;

		if( isMoving ) {
			SetRandomMove();
		}
	}

	void ChangeDirection( bool _isRight ) {
		isRight = _isRight;

		if( isRight ) {
			innerTrans.localScale = orgInnerScale;
		} else {
			innerTrans.localScale = new Vector3( -orgInnerScale.x, orgInnerScale.y, 1f );
		}
	}

	void ShowEnd() {
		childTrans.localScale = Vector3.one;
		thisAnim.enabled = false;
	}

	public void RunEnd() {
		if( isMoving ) {
		} else {
			thisAnim.enabled = false;
		}
	}

	public void SetRandomMove() {
		// The new cell is claimed before the old one is freed, so the hero never picks the cell it
		// stands on while another cell is free.
		int idx = LB_FieldChars.instance.GetRandomGird( groupIdx );
		LB_FieldChars.instance.ResetGroupToGridIdx( gridIdx );
		gridIdx = idx;
		float _pos = LB_FieldChars.instance.GetGridToPos( gridIdx );
		
		
		if( thisTrans.position.x < _pos ) {
			ChangeDirection( true );
		} else {
			ChangeDirection( false );
		}

		goalPositionX = _pos;
		isMoving = true;
		
		thisAnim.enabled = true;
		thisAnim.Play( AnimHash.Run, 0, 0.0f );
		
		if( coroutine != null ) StopCoroutine( coroutine );
		// Unity cannot start a coroutine on an inactive object, so a hidden hero only takes the
		// new cell and pose.
		if( gameObject.activeInHierarchy ) {
			coroutine = StartCoroutine( MoveAnim() );
		}
	}
	
	
	IEnumerator MoveAnim()
	{
		// Duration is distance over 1.5 units per second, so 4.2 units take 2.8 s.
		_nTime = Mathf.Abs( thisTrans.position.x - goalPositionX ) / speed;
		float tempTime = 0;
		_prevPos = thisTrans.position.x;
		while( tempTime < _nTime ) {
			yield return null;
			
			tempTime += Time.deltaTime;
			thisTrans.position = new Vector3( Mathf.Lerp( _prevPos, goalPositionX, tempTime/_nTime ), 0f, 0f ); 
		}
		
		isMoving = false;
		
		
		float randoms = Random.Range( 0f, 1f );
		float delay = 0;
		// Rest time: a 10% chance of 0–2 s, a 40% chance of 2–8 s, and a 50% chance of 10–15 s.
		if( randoms < 0.1f ) {
			delay = Random.Range( 0f, 2f );
		} else if( randoms < 0.5f ) {
			delay = Random.Range( 2f, 8f );
		} else {
			delay = Random.Range( 10f, 15f );
		}

		yield return new WaitForSeconds( delay );
		
		// If a spring is playing now, wandering stops, because EndSpring only resumes a run that
		// was cut off mid-move.
		if( !isSpring ) {
			SetRandomMove();
		}
	}
}
