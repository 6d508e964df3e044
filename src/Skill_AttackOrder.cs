/*
 * Attack-order skill. Condition records which side the target stands on and checks MP. Casting
 * spends MP, shows a speech bubble on that side, and gives every ally within Range an Attack
 * status change. Fire does nothing, and End hands control back through LastSkill.
 */
using UnityEngine;

public class Skill_AttackOrder : GO_CharacterSkill {
	/// <summary>
	/// Up to 30 allies are collected per cast; allies beyond that get no buff.
	/// </summary>
	private Collider2D[] Col = new Collider2D[30];
	private GO_Character ColChar;
	private bool isTargetRightSide = false;

	public override bool Condition() {
		if (thisGoChar.targetGO.thisTrans.position.x - thisGoChar.thisTrans.position.x > 0) {
			isTargetRightSide = true;
		} else {
			isTargetRightSide = false;
		}

		bool returnValue = true;
		// MP소모 가능인지
		if (thisGoChar.go_State.Mp < MpConsumption) {
			returnValue = false;
		}
		return returnValue;
	}

	public override void Casting() {
		thisGoChar.go_State.Mp -= MpConsumption;

		// 용사 캐릭터 말풍선
		if (isTargetRightSide) {
			MonoSingleton<WordManager>.instance.Show(thisGoChar.thisTrans.position + new Vector3(0.5f, 1), MonoSingleton<WordManager>.instance.Sprites[(int)GO_SkillWord.AttackUp], "FadeInandOut", true);
		} else {
			MonoSingleton<WordManager>.instance.Show(thisGoChar.thisTrans.position + new Vector3(-0.5f, 1), MonoSingleton<WordManager>.instance.Sprites[(int)GO_SkillWord.AttackUp], "FadeInandOut", true);
		}
		// 캐릭터 주변 넒은 범위 스킬 발동(AttackUp)
		int colLength = Physics2D.OverlapCircleNonAlloc(thisGoChar.thisTrans.position, Range, Col, thisGoChar.WatchLayer_Ally);
		for (int i = 0; i < colLength; ++i) {
			ColChar = Col[i].GetComponent<GO_Character>();
			for (int j = 1; j < 10; ++j) {
				// Each ally gets the Attack status change in the first slot whose Duration is 0;
				// an ally with no free slot is left unbuffed.
				if (ColChar.StatusChanges[j].Duration == 0) {
					ColChar.StatusChanges[j].Init(ColChar.go_State, 5, StatusChangeType.Attack, 1.5f);
					break;
				}
			}
		}
	}

	public override void Fire() {
	}

	public override void End() {
		thisGoChar.LastSkill();
	}
}
