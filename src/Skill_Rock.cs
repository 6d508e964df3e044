/*
 * Rock skill. Condition requires enough MP and at least one enemy within Range and remembers that
 * enemy's position; Fire spends the MP.
 */
using UnityEngine;

public class Skill_Rock : GO_CharacterSkill {
	private Vector2 TargetPos;

	public override bool Condition() {
		bool returnValue = true;
		// MP소모 가능인지
		if (thisGoChar.go_State.Mp < MpConsumption) {
			returnValue = false;
		} else {
			// 범위 내 몬스터 존재
			Collider2D col = Physics2D.OverlapCircle(thisGoChar.thisTrans.position, Range, thisGoChar.WatchLayer_Enemy);
			// OverlapCircle returns one collider or null, so only one enemy is considered.
			if (col == null) {
				returnValue = false;
			} else {
				TargetPos = col.transform.position;
			}
		}
		return returnValue;
	}

	public override void Casting() {
	}

	public override void Fire() {
		thisGoChar.go_State.Mp -= MpConsumption;
	}

	public override void End() {
		thisGoChar.LastSkill();
	}
}
