/*
 * Poison skill. Condition checks MP and caches how many enemies are within Range, and Fire spends
 * MP and gives each of those cached enemies one Poison status change, in its first free slot.
 */
using UnityEngine;

public class Skill_Poison : GO_CharacterSkill {
	private Collider2D[] Col = new Collider2D[30];
	private GO_Character ColChar;
	private int ColLength;

	public override bool Condition() {
		bool returnValue = true;
		// MP소모 가능인지
		if (thisGoChar.go_State.Mp < MpConsumption) {
			returnValue = false;
		} else {
			ColLength = Physics2D.OverlapCircleNonAlloc(thisGoChar.thisTrans.position, Range, Col, thisGoChar.WatchLayer_Enemy);
			// With no enemy in range the skill is not used, so no MP is spent.
			if (ColLength == 0) {
				returnValue = false;
			}
		}
		return returnValue;
	}

	public override void Casting() {
	}

	public override void Fire() {
		thisGoChar.go_State.Mp -= MpConsumption;

		for (int i = 0; i < ColLength; ++i) {
			if (Col[i] != null) {
				ColChar = Col[i].GetComponent<GO_Character>();
				int j = ColChar.Get_StatusChange();
				if (j >= 0)
					ColChar.StatusChanges[j].Init(ColChar.go_State, 10, StatusChangeType.Poison, 2);
			}
		}
	}

	public override void End() {
		thisGoChar.LastSkill();
	}
}
