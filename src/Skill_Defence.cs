/*
 * Defence skill that, in Casting, only spends MP and shows a DefenceUp bubble beside the caster on
 * the side facing its target; End calls LastSkill.
 */
using UnityEngine;

public class Skill_Defence : GO_CharacterSkill {
	public override bool Condition() {
		bool returnValue = true;
		// MP소모 가능인지
		if (thisGoChar.go_State.Mp < MpConsumption) {
			returnValue = false;
		}
		return returnValue;
	}

	public override void Casting() {
		thisGoChar.go_State.Mp -= MpConsumption;

		// 웅크려서 방순상태인거 표시위해 말풍선 띄우기
		if (thisGoChar.targetGO.thisTrans.position.x - thisGoChar.thisTrans.position.x > 0) {
			MonoSingleton<WordManager>.instance.Show(thisGoChar.thisTrans.position + new Vector3(0.5f, 0), MonoSingleton<WordManager>.instance.Sprites[(int)GO_SkillWord.DefenceUp], "FadeInandOut");
		} else {
			MonoSingleton<WordManager>.instance.Show(thisGoChar.thisTrans.position + new Vector3(-0.5f, 0), MonoSingleton<WordManager>.instance.Sprites[(int)GO_SkillWord.DefenceUp], "FadeInandOut", false);
		}
	}

	public override void Fire() {
	}

	public override void End() {
		thisGoChar.LastSkill();
	}
}
