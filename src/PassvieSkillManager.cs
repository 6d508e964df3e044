/*
 * Carries out passive battle skills: raising a monster on a nearby corpse, slowing every enemy in
 * a frost radius, and spawning monsters at a unit's position. Each summon comes from the monster
 * table's prefab and sits under the current map's monster root. It takes its source's side and 70%
 * of its level, and is typed MonsSummon.
 */
using UnityEngine;

public class PassvieSkillManager : MonoSingleton<PassvieSkillManager> 
{
	const int maxWatch = 10; // 한 타임에 찾는 적의 수.
	/// <summary>
	/// Shared overlap buffer, so one blast slows at most ten enemies.
	/// </summary>
	Collider2D[]	watchCols	= new Collider2D[maxWatch];

	/// <summary>
	/// Returns true only if a corpse lay within the caster's attack range; hiding that corpse stops
	/// it being raised a second time.
	/// </summary>
	public bool CadaverSummon( GO _thisGo, int _monsIdx ) {
		bool bGetItem = false;

		SmudgeItem getItem = 
			SmudgeManager.instance.GetVicinityItem( _thisGo.thisTrans.position, _thisGo.go_State.RealAttRange );
		if( getItem != null ) {
			bGetItem = true;
			getItem.Hide();
			CadaverSummonAction( _thisGo.Discern, _thisGo.Level, _monsIdx, getItem.thisTrans.position, getItem.isRight );
		}

		return bGetItem;
	}

	void CadaverSummonAction( GO_Discern _discern, int _lv, int _monsIdx, Vector2 _pos, bool _isRight ) {
		GO_Character go_Character = Instantiate( GetMonsData.instance.GetItem(_monsIdx).prefab )
			.GetComponent<GO_Character>();
		
		// The level is truncated: level 10 gives 7, and level 1 gives 0.
		go_Character.Init( 
			StageManager.instance.NowMap().monsTrans
			,_pos
			,(int)(_lv * 0.7f)
			, _discern
			,GO_CharType.MonsSummon
		);
		go_Character.SetDropGold( false );

		switch( _monsIdx ) {
		// Monster 6 stays hidden until the corpse-explosion effect's event shows it.
		case 6 : {
			go_Character.Hide();
			EffectManager.instance.Play( _pos, EffectType.CorpseExplosion, 0.85f, _isRight );
			EffectManager.instance.SetEvent( new EventDelegate( go_Character.Show ) );
			break;
		}
		}
	}

	public void SnowExplosion( GO _go, float _size, float _time ) {
		EffectManager.instance.Play( _go.thisTrans.position, EffectType.SnowExplosion, _size, true );
		// The size is both the effect scale and the search radius.
		int findColCount = Physics2D.OverlapCircleNonAlloc( _go.thisTrans.position, _size, watchCols, _go.WatchLayer_Enemy );
		for( int i=0; i<findColCount; i++ ) {
			SetSnowSlow( watchCols[i].GetComponent<GO>(), _time );
		}
	}

	void SetSnowSlow( GO _go, float _time ) {
		if( _go._GoChar != null ) {
			_go._GoChar.SetSlow( 0.5f, _time );
		}
	}

	public void DeadSummon( GO _go, int _monsIdx, int _count ) {
		for( int i=0; i<_count; i++ ) {
			GO_Character go_Character = Instantiate( GetMonsData.instance.GetItem(_monsIdx).prefab )
				.GetComponent<GO_Character>();

			go_Character.Init( 
				StageManager.instance.NowMap().monsTrans
				,_go.thisTrans.position
				,(int)(_go.Level * 0.7f)
				, _go.Discern
				,GO_CharType.MonsSummon
			);

			// Summons of a monster source join its troop group on the current map.
			switch( _go.CharType ) {
			case GO_CharType.Mons:
			case GO_CharType.MonsSummon:
			case GO_CharType.MonBoss: {
				StageManager.instance.map[GameSetting.nowMap].monsGroupItem[_go.GroupIdx].AddTroopMem( go_Character );
				break;
			}
			}

			go_Character.gameObject.AddComponent<GO_TingShow>().Show();
		}
	}

	
}
