/*
 * Runs one pooled coin. Show places it on the navigation area, sizes it by value and starts a
 * coroutine. The coroutine first scatters the coin a short random distance, then polls for a
 * collider on the Discern_Me layer within range and pulls the coin toward it. Reaching it credits
 * the coin's value once and ends the coroutine. Hide stops the coroutine and deactivates the
 * object, so the same instance can be shown again.
 */
using UnityEngine;
using System.Collections;

public class MagentCoin : MonoBehaviour {
	private const float _addForceSpeed=0.7f;
	/// <summary>
	/// Used both as the detection radius and as the number of seconds a chase lasts.
	/// </summary>
	private const float _followSize = 2.0f;
	private const float _followSpeed = 7.0f;
	[SerializeField] private Animator thisAnim;
	[SerializeField] private Transform thisTrans;
	[SerializeField] private GameObject thisGobj;
	[SerializeField] private Transform childTrans;
	[SerializeField] private CircleCollider2D thisCol;
	[SerializeField] private Rigidbody2D thisRigi;

	public bool isUse;
	public float showTime;
	CoinType type;
	float addForceTime;
	Vector2 addForceVec;
	Coroutine coroutine;

	bool isFollow;
	GO followGO;

	public void Init(Transform parent){
		thisTrans.SetParent(parent);
		Hide();
	}


	public void Show(Vector2 _pos, CoinType _type= CoinType.One){
		isUse = true;
		showTime = Time.time;
		type = _type;
		// A point off the navigation area is moved to the nearest edge, so the coin starts on the
		// edge rather than outside it.
		if (!PolyNav2D.current.PointIsValid (_pos)) {
			_pos = PolyNav2D.current.GetCloserEdgePoint (_pos);
		}

		thisTrans.position = _pos;
		switch (type) {
		case CoinType.One:
			thisTrans.localScale = new Vector3 (0.8f, 0.8f, 1);
			break;
		case CoinType.Five:
			thisTrans.localScale = new Vector3 (1.5f, 1.5f, 1);
			break;
		case CoinType.Ten:
			thisTrans.localScale = new Vector3 (1.8f, 1.8f, 1);
			break;
		}

		Vector3 randomPoint=new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0);
		float randomPower =Random.Range(1f,2f);
		addForceTime = _addForceSpeed;
		// Dividing by the scatter time makes the total travel equal randomPoint times randomPower,
		// e.g. (0.5, -1) with power 1.4 gives (1, -2) per second, about (0.7, -1.4) over 0.7
		// seconds.
		addForceVec = randomPoint * randomPower / _addForceSpeed;

		thisGobj.SetActive (true);
		thisAnim.enabled = true;
		thisAnim.Play (AnimHash.Show, 0, 0);
		thisCol.enabled = true;
		thisRigi.isKinematic = false;

		childTrans.localScale = Vector3.one;
		childTrans.localPosition = Vector3.zero;

		isFollow = false;
		followGO = null;
        // A reused coin stops its old loop first, so two coroutines never move it at once.
        if (coroutine != null) {
			StopCoroutine (coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine (IEUpdate ());
	}

	public void EndAnim_Show(){
		thisAnim.enabled = false;
	}

	IEnumerator IEUpdate(){
		while (addForceTime >= 0) {
			yield return null;
			addForceTime -= Time.deltaTime;
			Vector2 tempAddPos = new Vector2 (addForceVec.x * Time.deltaTime + thisTrans.position.x,
				addForceVec.y * Time.deltaTime + thisTrans.position.y);
			// A step that would leave the navigation area snaps to the edge and ends the scatter
			// early.
			if (!PolyNav2D.current.PointIsValid (tempAddPos)) {
				thisTrans.position = PolyNav2D.current.GetCloserEdgePoint (tempAddPos);
				break;
			} else {
				thisTrans.position = tempAddPos;
			}
		}
		while (true) {
			yield return new WaitForSeconds (0.1f);
			// Checked every 0.1 seconds rather than every frame.
			Collider2D col = Physics2D.OverlapCircle (thisTrans.position, _followSize, LayerMasks.Discern_Me);
			if (col != null) {
				followGO = col.GetComponent<GO> ();
				isFollow = true;
				// With the collider off and the body kinematic, physics stops moving the coin
				// while the loop below positions it.
				thisCol.enabled = false;
				thisRigi.isKinematic = true;
			} else {
				continue;
			}
			// A chase lasts at most 2 seconds at 7 units per second.
			float tempTime = _followSize;
			while (tempTime > 0) {
				yield return null;
				tempTime -= Time.deltaTime;

				if (followGO != null) {
					Vector3 vec = Vector3.MoveTowards (thisTrans.position,
						followGO.thisTrans.position, Time.deltaTime * _followSpeed);
					thisTrans.position = vec;
				} else {
					// If the followed object is destroyed, the chase ends as if it had timed out.
					break;
				}
				// Within 0.2 units the coin is collected, and yield break ends the coroutine so it
				// cannot be credited twice.
				if (Vector2.Distance (thisTrans.position, followGO.thisTrans.position) < 0.2f) {
					GetItem ();
					yield break;
				}
			}
			// After a failed chase physics comes back, and the coin waits 0.3 seconds before
			// searching again.
			thisCol.enabled = true;
			thisRigi.isKinematic = false;
			yield return new WaitForSeconds (0.3f);
		}
	}

	public void Hide(){
        if (coroutine != null) {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        isUse = false;
		thisGobj.SetActive (false);
	}

	/// <summary>
	/// Credits 1, 5 or 10 coins by type and plays the Get clip; the object stays active until Hide
	/// is called.
	/// </summary>
	public void GetItem(){
		thisAnim.enabled = true;
		thisAnim.Play(AnimHash.Get);
		switch (type) {
		case CoinType.One:
			GamePlayLog.AddCoin (1);
			break;
		case CoinType.Five:
			GamePlayLog.AddCoin (5);
			break;
		case CoinType.Ten:
			GamePlayLog.AddCoin (10);
			break;
		}
		SoundManager.instance.PlayOneShot (45);
	}
}
