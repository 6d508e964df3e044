/*
 * Base for hero skills. Init binds a skill to its character, Condition decides whether it can run,
 * and Casting, Fire and End carry out its phases. Subclasses store what Condition finds, such as
 * the target's side or chosen targets, for use in the later phases, so Condition has to run first.
 */
using UnityEngine;

// 캐릭터의 스킬 스크립트가 상속받아 사용할 스킬 기본형 클레스
[System.Serializable]
public abstract class GO_CharacterSkill : MonoBehaviour {
	public GO_Character thisGoChar;

	public GO_SkillConditionType ConditionType;
	public GO_SkillType Type;
	public GO_AnimationType animType;

	public Vector2 StartingPoint;

	public int Level;
	public float Range;
	public int MpConsumption;
	
	// 스킬 초기화
	public void Init(GO_Character _goChar) {
		// 최초 초기화 함수
		thisGoChar = _goChar;
	}
	// 행동조건
	public abstract bool Condition();
	// 스킬시전 (시전시간 , 이팩트 , 기타들)
	public abstract void Casting();
	// 스킬발동시 (몬스터에게 실질 피해를 주는 시점)
	public abstract void Fire();
	// 스킬 종료
	public abstract void End();
	// 애니메이션 동작
	public void StartAnimation(Animator _anim) {
		// Plays the chosen skill state from its start on layer 0; any other animType leaves the
		// Animator untouched.
		switch(animType) {
			case GO_AnimationType.Skill0:
				_anim.Play(AnimHash.Skill0,0,0);
				break;
			case GO_AnimationType.Skill1:
				_anim.Play(AnimHash.Skill1, 0, 0);
				break;
			case GO_AnimationType.Skill2:
				_anim.Play(AnimHash.Skill2, 0,0);
				break;
			default:
				break;
		};
	}

}
