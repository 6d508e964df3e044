/*
 * Runs one pooled power-up item with the same scatter, detect and chase flow as coins, but with a
 * settable type. SetChangeType sets the kind and its look before Show. Skill items are held back
 * while SkillsManager reports a skill already held, both before and during a chase. On reaching
 * its target, GetItem plays the pickup clip and hands the type to the static SetItem. SetItem
 * applies the effect, plays a sound, shows an alert built from LoadTextData common text and opens
 * a description panel.
 */
using UnityEngine;
using System.Collections;

public class MagentItem : MonoBehaviour {
	private const float _addForceSpeed=0.7f;
	private const float _followSize = 2.0f;
	private const float _followSpeed = 8.0f;
	/// <summary>
	/// Set in the Inspector or by SetChangeType; it decides both the look and the effect on pickup.
	/// </summary>
	[SerializeField] private ItemType Type;
	[SerializeField] private Animator thisAnim;
	[SerializeField] private Transform thisTrans;
	[SerializeField] private GameObject thisGobj;
	[SerializeField] private Transform childTrans;
	[SerializeField] private CircleCollider2D thisCol;
	[SerializeField] private Rigidbody2D thisRigi;
	[SerializeField] private SpriteRenderer innerSprite;
	[SerializeField] private SpriteRenderer[] auraSprites;

	public bool isUse;
	public float showTime;
	float addForceTime;
	Vector2 addForceVec;
	Coroutine coroutine;

	bool isFollow;
	GO followGO;

	/// <summary>
	/// Cached by SetChangeType so the coroutine does not re-evaluate the type on every check.
	/// </summary>
	bool isSkill;

	public void Init(Transform parent){
		thisTrans.SetParent(parent);
		Hide();
	}
	public void SetChangeType(ItemType _type){
		Type = _type;
		// The enum's integer value indexes both TempResManager arrays, so their order must match
		// ItemType.
		int num = (int)_type;
		innerSprite.sprite = TempResManager.instance.itemSprites [num];
		auraSprites [0].color = TempResManager.instance.itemAuraaColor [num];
		auraSprites [1].color = TempResManager.instance.itemAuraaColor [num];
		if (CheckSkill (Type)) {
			isSkill = true;
		} else {
			isSkill = false;
		}
	}

	public void Show(Vector2 _pos){
		isUse = true;
		showTime = Time.time;
		// An off-area position is moved to the nearest edge before the item appears.
		if (!PolyNav2D.current.PointIsValid (_pos)) {
			_pos = PolyNav2D.current.GetCloserEdgePoint (_pos);
		}

		thisTrans.position = _pos;

		Vector3 randomPoint=new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0);
		float randomPower =Random.Range(1f,2f);
		addForceTime = _addForceSpeed;
		// Same scatter as coins: over 0.7 seconds the item drifts by randomPoint times
		// randomPower, at most 2 units on each axis.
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
		// Stopping the previous coroutine lets a pooled item be shown again without two loops
		// running.
		if (coroutine != null) {
			StopCoroutine (coroutine);
			coroutine = null;
		}
		coroutine = StartCoroutine (IEUpdate ());
	}

	public void EndAnim_Show(){
	}

	IEnumerator IEUpdate(){
		while (addForceTime >= 0) {
			yield return null;
			addForceTime -= Time.deltaTime;
			Vector2 tempAddPos = new Vector2 (addForceVec.x * Time.deltaTime + thisTrans.position.x,
				addForceVec.y * Time.deltaTime + thisTrans.position.y);
			if (!PolyNav2D.current.PointIsValid (tempAddPos)) {
				thisTrans.position = PolyNav2D.current.GetCloserEdgePoint (tempAddPos);
				break;
			} else {
				thisTrans.position = tempAddPos;
			}
		}
		while (true) {
			// A skill item stays put and rechecks every 0.3 seconds until isSkillEmpty reports
			// true, so it cannot be collected while a skill is held.
			if (isSkill && !MonoSingleton<SkillsManager>.instance.isSkillEmpty ()) {
					yield return new WaitForSeconds (0.3f);
					continue;
			} else {
				yield return new WaitForSeconds (0.1f);
				// Detection uses a 2-unit radius on the Discern_Me layer every 0.1 seconds.
				Collider2D col = Physics2D.OverlapCircle (thisTrans.position, _followSize, LayerMasks.Discern_Me);
				if (col != null) {
					followGO = col.GetComponent<GO> ();
					isFollow = true;
					thisCol.enabled = false;
					thisRigi.isKinematic = true;
				} else {
					continue;
				}
			}
			// The chase lasts up to 2 seconds at 8 units per second, a little faster than a
			// coin's.
			float tempTime = _followSize;
			while (tempTime > 0) {
				yield return null;
				tempTime -= Time.deltaTime;

				if (followGO != null) {
					Vector3 vec = Vector3.MoveTowards (thisTrans.position,
						followGO.thisTrans.position, Time.deltaTime * _followSpeed);
					thisTrans.position = vec;
				} else {
					break;
				}
				// A skill slot that fills mid-chase aborts the chase, and the item goes back to
				// physics below.
				if (isSkill && !MonoSingleton<SkillsManager>.instance.isSkillEmpty ()) {
					break;
				}
				// Within 0.2 units the item is collected and the coroutine ends, so SetItem runs
				// once per Show.
				if (Vector2.Distance (thisTrans.position, followGO.thisTrans.position) < 0.2f) {
					GetItem ();
					yield break;
				}
			}
			// Reached on timeout, a lost target or a filled skill slot; physics comes back and the
			// search resumes after 0.3 seconds.
			thisCol.enabled = true;
			thisRigi.isKinematic = false;
			yield return new WaitForSeconds (0.3f);
		}
	}

	public void Hide(){
		if (coroutine != null) {
			StopCoroutine (coroutine);
			coroutine = null;
		}
		isUse = false;
		thisGobj.SetActive (false);
	}

	/// <summary>
	/// Used by SetChangeType; true for the seven Skill_ types and false for Heart, Force, Shield,
	/// MoveSpeed and any other value.
	/// </summary>
	public static bool CheckSkill(ItemType _type){
		switch (_type) {
		case ItemType.Skill_Meteor:
		case ItemType.Skill_ArrowRain:
		case ItemType.Skill_Heal:
		case ItemType.Skill_Summon:
		case ItemType.Skill_Teleporting:
		case ItemType.Skill_Ice:
		case ItemType.Skill_Bomb:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Only plays the Get2 clip and applies the effect; the object stays active until Hide is
	/// called.
	/// </summary>
	public void GetItem(){
		thisAnim.enabled = true;
		thisAnim.Play (AnimHash.Get2);
		SetItem (Type);
	}

    /// <summary>
    /// Static, so pickup effects can be applied without an item instance; a type with no case does
    /// nothing.
    /// </summary>
    public static void SetItem(ItemType _type) {
        switch (_type) {
            case ItemType.Heart:
                HeroManager.instance.Use_Heart ();
                SoundManager.instance.PlayOneShot (15);
                // Common entries 1 to 4 hold the buff alert texts, each shown for 2 seconds.
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (1), 2f);
                Description_Item.instance.Init (ItemType.Heart);
                break;
            case ItemType.Force:
                HeroManager.instance.Use_ForceBuff ();
                SoundManager.instance.PlayOneShot (13);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (2), 2f);
                Description_Item.instance.Init (ItemType.Force);
                break;
            case ItemType.Shield:
                HeroManager.instance.Use_ShieldBuff ();
                SoundManager.instance.PlayOneShot (16);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (4), 2f);
                Description_Item.instance.Init (ItemType.Shield);
                break;
            case ItemType.MoveSpeed:
                HeroManager.instance.Use_MoveSpeedBuff ();
                SoundManager.instance.PlayOneShot (14);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (3), 2f);
                Description_Item.instance.Init (ItemType.MoveSpeed);
                break;
            case ItemType.Skill_Meteor:
                // Every skill pickup plays the same sound; the skill goes to SkillsManager, whose
                // isSkillEmpty gates skill pickups in the coroutine.
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.Meteor);
                // Common entry 5 is a template whose "@" is replaced by the skill's name entry: 6
                // to 11 here and 52 for Bomb.
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (6)), 2f);
                Description_Skill.instance.Init (ItemType.Skill_Meteor);
                break;
            case ItemType.Skill_ArrowRain:
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.ArrowRain);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (7)), 2f);
                Description_Skill.instance.Init (ItemType.Skill_ArrowRain);
                break;
            case ItemType.Skill_Heal:
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.Heal);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (8)), 2f);
                Description_Skill.instance.Init (ItemType.Skill_Heal);
                break;
            case ItemType.Skill_Summon:
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.Summon);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (9)), 2f);
                Description_Skill.instance.Init (ItemType.Skill_Summon);
                break;
            case ItemType.Skill_Teleporting:
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.Teleporting);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (10)), 2f);
                Description_Skill.instance.Init (ItemType.Skill_Teleporting);
                break;
            case ItemType.Skill_Ice:
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.Ice);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (11)), 2f);
                Description_Skill.instance.Init (ItemType.Skill_Ice);
                break;
            case ItemType.Skill_Bomb:
                SoundManager.instance.PlayOneShot (59);
                MonoSingleton<SkillsManager>.instance.AddSkill (SkillName.Bomb);
                InGameUI.instance.Alert.Show (LoadTextData.Get_Common (5, LoadTextData.Get_Common (52)), 2f);
                break;
		}
	}
}
