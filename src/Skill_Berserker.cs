/*
 * A self-buff skill that does all its work in End. It spends MP, adds Attack, MoveSpeed and
 * AttackSpeed status changes to the caster, then calls LastSkill.
 */
using UnityEngine;

public class Skill_Berserker : GO_CharacterSkill {
	public override bool Condition() {
		bool returnValue = true;
		// MP소모 가능인지
		if (thisGoChar.go_State.Mp < MpConsumption) {
			returnValue = false;
		}
		return returnValue;
	}

	public override void Casting() {
	}

	public override void Fire() {
	}

	public override void End() {
		thisGoChar.go_State.Mp -= MpConsumption;
		// StatusChange[] 배열 중 비어있는 사이의 칸에 공격력 증가 버프넣어줌
		for (int i = 0; i < 10; ++i) {
			// Each of the three loops takes the first slot whose Duration is 0 and stops there;
			// when all ten slots are busy, that buff is skipped.
			if (thisGoChar.StatusChanges[i].Duration == 0) {
				thisGoChar.StatusChanges[i].Init(thisGoChar.go_State, 5, StatusChangeType.Attack, 1.8f);
				break;
			}
		}
		// StatusChange[] 배열 중 비어있는 사이의 칸에 이동속도 증가 버프넣어줌
		for (int i = 0; i < 10; ++i) {
			if (thisGoChar.StatusChanges[i].Duration == 0) {
				thisGoChar.StatusChanges[i].Init(thisGoChar.go_State, 5, StatusChangeType.MoveSpeed, 1.8f);
				break;
			}
		}
		// StatusChange[] 배열 중 비어있는 사이의 칸에 공격속도 증가 버프넣어줌
		for (int i = 0; i < 10; ++i) {
			if (thisGoChar.StatusChanges[i].Duration == 0) {
				thisGoChar.StatusChanges[i].Init(thisGoChar.go_State, 5, StatusChangeType.AttackSpeed, 1.5f);
				break;
			}
		}
		
		thisGoChar.LastSkill();
	}
}
