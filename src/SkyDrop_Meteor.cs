/*
 * A meteor drop that cycles its sprite frames and puffs smoke while it falls, then on landing
 * plays crash effects and a sound and damages every enemy within area. Play stores the damage and
 * radius before the inherited Drop starts the fall, and the base class drives StartFunc,
 * UpdateFunc and EndFunc around it. Touch-only enemy objects caught in the blast are first turned
 * into enemies, then damaged like the rest.
 */
using UnityEngine;

public class SkyDrop_Meteor : SkyDrop {
	[SerializeField]
	private float animDuration = 0.06f;
	private const float makeSmoke = 0.2f;
	[SerializeField]
	private float knockbackForce = 0.45f;

	private float checkSmokeTime = 0;
	[SerializeField]
	private Sprite[] sprites;
	private float checkAnimTime = 0;
	private int nowSprite = 0;
	private int dmg;
	private float area;

	private const byte maxWatch = 15;
	/// <summary>
	/// Both overlap queries in CheckingDeal share this buffer, so each finds at most 15 colliders
	/// and the second query overwrites the first.
	/// </summary>
	private Collider2D[] watchCols = new Collider2D[maxWatch];

	// 알아서 셋팅
	public void Play(Vector2 _startPos, int _dmg, float _area) {
		dmg = _dmg;
		area = _area;
		Drop(_startPos);
	}

	public override  void UpdateFunc() {
		// Once the timer reaches animDuration the frame advances and wraps to 0 after the last
		// sprite; the timer resets to zero rather than carrying the excess over.
		if(checkAnimTime >= animDuration) {
			checkAnimTime = 0;
			nowSprite++;
			if(nowSprite >= sprites.Length) {
				nowSprite = 0;
			}
			thisSprite.sprite = sprites[nowSprite];
		} else {
			checkAnimTime += Time.deltaTime;
		}

		if(checkSmokeTime >= makeSmoke) {
			// Subtracting the interval instead of zeroing keeps the smoke cadence steady when a
			// frame overshoots it.
			checkSmokeTime -= makeSmoke;

			MonoSingleton<EffectManager>.instance.Play(thisTrans.position, (int)EffectEnum.SkyDropMeteor, thisTrans.localScale.x * 0.7f);
			MonoSingleton<EffectManager>.instance.SetColor(new Color(makeSmoke,makeSmoke,makeSmoke));
			MonoSingleton<EffectManager>.instance.SetSpeed(0.5f);

		}else {
			checkSmokeTime += Time.deltaTime;
		}
		
	}

	public override void StartFunc() {
		checkSmokeTime = 0;
		checkAnimTime = 0;
		nowSprite = 0;
		thisSprite.sprite = sprites[nowSprite];

		MonoSingleton<EffectManager>.instance.Play(thisTrans.position, (int)EffectEnum.SkyDropMeteor, thisTrans.localScale.x * 0.7f);
		MonoSingleton<EffectManager>.instance.SetColor(new Color(makeSmoke, makeSmoke, makeSmoke));
		MonoSingleton<EffectManager>.instance.SetSpeed(0.5f);
	}

	public override void EndFunc() {
		MonoSingleton<EffectManager>.instance.Play(thisTrans.position, (int)EffectEnum.SkyDropMeteorCrash, 3.5f);
		MonoSingleton<EffectManager>.instance.Play(thisTrans.position,(int)EffectEnum.UnitDeadMeteorCrash, 4.5f);
		SoundManager.instance.PlayOneShot(32);
		// Damage is dealt only here, at the moment of impact, with the dmg and area that Play
		// stored.
		CheckingDeal();
	}

	private void CheckingDeal() {
		int colLength = Physics2D.OverlapCircleNonAlloc(thisTrans.position, area, watchCols, MonoSingleton<HeroManager>.instance.userGO.WatchLayer_Enemy);

		for(int i = 0; i < colLength; i++) {
			DealTarget(watchCols[i].GetComponent<GO>());
		}

		colLength = Physics2D.OverlapCircleNonAlloc(thisTrans.position, area, watchCols, LayerMasks.Obj_OnlyTouch_Enemy);
		for(int i = 0; i < colLength; i++) {
			ChangeObjToEnemy(watchCols[i].GetComponent<GO>());
		}
	}

	private void DealTarget(GO _go) {
		_go.go_State.ReceiveDamage(MonoSingleton<HeroManager>.instance.userGO, dmg,-1,0);
		Vector2 normalVec = (_go.thisTrans.position - thisTrans.position).normalized;
		// The push points away from the meteor's centre; knockbackForce is positive, so
		// GO.AddForce moves only Life-type targets and ignores the rest.
		_go.AddForce(normalVec, knockbackForce);
	}

	private void ChangeObjToEnemy(GO _go) {
		_go.Interaction(GO_InteractionType.ChangeToEnemy, MonoSingleton<HeroManager>.instance.userGO);
		DealTarget(_go);
	}
}
