/*
 * Heal skill. Condition finds the ally within Range that has the lowest Hp below its MaxHp, and
 * Fire spends MP and restores 50 Hp to that ally.
 */
using UnityEngine;

public class Skill_Heal : GO_CharacterSkill {
	private Collider2D[] Col = new Collider2D[30];
	private GO_Character ColChar;
	private int ColLength;
	private int TargetNum;
	private float TargetHp;
	

	public override bool Condition() {
		// These are reset on every check, so a failed search leaves TargetNum at -1.
		TargetNum = -1;
		TargetHp = -1;
		bool returnValue = true;
		// MP소모 가능인지
		if (thisGoChar.go_State.Mp < MpConsumption) {
			returnValue = false;
		} else {
			// HP 감소 된 용사가 있는지
			ColLength = Physics2D.OverlapCircleNonAlloc(thisGoChar.thisTrans.position , Range, Col, thisGoChar.WatchLayer_Ally);
			// 스킬 사정거리
			for (int i = 0; i < ColLength; ++i) {
				ColChar = Col[i].GetComponent<GO_Character>();
				// 용사의 HP가 최대 HP보다 낮은지
				if (ColChar.go_State.Hp < ColChar.go_State.MaxHp) {
					// HP 꽉 찬 용사는 고려대상 X
					if (TargetNum == -1) {
						TargetNum = i;
						TargetHp = ColChar.go_State.Hp;
					} else {
						// The strict comparison keeps the earlier collider on a tie; for example,
						// allies at 40, 25 and 25 Hp select the second.
						if (ColChar.go_State.Hp < TargetHp) {
							TargetNum = i;
							TargetHp = ColChar.go_State.Hp;
						}
					}
				}
			}
			if (TargetNum == -1) {
				returnValue = false;
			}
		}
		return returnValue;
	}

	public override void Casting() {
	}

	public override void Fire() {
		// Fire reuses the collider buffer and index stored by Condition; an empty slot ends the
		// skill without spending MP.
		if (Col[TargetNum] != null) {
			thisGoChar.go_State.Mp -= MpConsumption;
			Col[TargetNum].GetComponent<GO_State>().RecoverHp(50);
		} else {
			End();
		}
	}

	public override void End() {
		thisGoChar.LastSkill();
	}
}
