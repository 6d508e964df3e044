/*
 * Runs the skill tutorial. It freezes play, makes sure the requested skill is in the skill bar,
 * and then loops an animated hand from that skill's icon to a world target until Hide resumes
 * play. The animation uses realtime waits and unscaledDeltaTime because timeScale is 0 while it
 * runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHand : MonoSingleton<TutorialHand>
{
	/// <summary>
	/// This is the slide's duration in seconds, not a speed; a larger value makes the hand slower.
	/// </summary>
	private const float moveSpeed = 1.35f;

	[SerializeField]
	private GameObject innerBakcgroudnGobj; // 손 튜토리얼 안쪽 배경 오브젝트

	[SerializeField]
	private GameObject tutorialHand2Gobj; // 손 튜토리얼 

	[SerializeField]
	private Transform HandIconTrans; // 아이콘 이미지가 있는 값

	[SerializeField]
	private Image handImage;

	[SerializeField]
	private Text descText;

	[SerializeField]
	private Sprite handSprite_Up;

	[SerializeField]
	private Sprite handSprite_Down;

	private Vector3 startPos; // 시작 위치
	private Vector3 targetPos; // 타겟 위치

	private Coroutine coroutine;

	// 스킬 튜토리얼 시작
	public void SetTutorial_Skill(Vector3 targetWorldPos, int _SkillType, int _DescText = -1)
	{
		MonoSingleton<InGameUI>.instance.Alert.EndAnimHide();
		GameSetting.IsGameStop = true;
		Time.timeScale = 0;

		targetPos = targetWorldPos;

		SkillName _skillName = SkillName.None;
		// Maps 0–6 to a skill; any other value leaves SkillName.None.
		switch(_SkillType)
        {
			case 0:
				_skillName = SkillName.Meteor;
				break;
			case 1:
				_skillName = SkillName.ArrowRain;
				break;
			case 2:
				_skillName = SkillName.Heal;
				break;
			case 3:
				_skillName = SkillName.Summon;
				break;
			case 4:
				_skillName = SkillName.Teleporting;
				break;
			case 5:
				_skillName = SkillName.Ice;
				break;
			case 6:
				_skillName = SkillName.Bomb;
				break;
		}

		if (_DescText >= 0)
		{
			descText.text = LoadTextData.Get_Common(_DescText);
		}
		else
			descText.text = string.Empty;

		int findSkillIdx = MonoSingleton<SkillsManager>.instance.isExistSkill(_skillName);
		// A negative index means the skill bar lacks the skill, so it is added and looked up
		// again.
		if (findSkillIdx < 0) // 없으면 추가해줌
		{
			MonoSingleton<SkillsManager>.instance.AddSkill(_skillName);
			findSkillIdx = MonoSingleton<SkillsManager>.instance.isExistSkill(_skillName);
		}
		if(findSkillIdx < 0)
        {
			// If a normal add still fails, the skill is forced in and assumed to be at slot 0.
			MonoSingleton<SkillsManager>.instance.AddCompulsionSkill(_skillName); // 해당 스킬을 강제로 추가
			findSkillIdx = 0;
		}

		startPos = MonoSingleton<SkillsManager>.instance.GetIconPos(findSkillIdx);
		HandIconTrans.position = startPos;

		innerBakcgroudnGobj.SetActive(true);
		tutorialHand2Gobj.SetActive(true);
		// Stops an earlier loop so two coroutines never fight over the hand's position.
		if (coroutine != null)
			StopCoroutine(coroutine);
		coroutine = StartCoroutine(IEAnim());
	}

	// 핸드 애니메이션 액션
	private IEnumerator IEAnim()
	{
		while (true)
		{
			// 시작 포지션 - Up 모양
			handImage.sprite = handSprite_Up;
			HandIconTrans.position = startPos;
			yield return new WaitForSecondsRealtime(0.8f);

			// 손 모양 변경
			handImage.sprite = handSprite_Down;
			yield return new WaitForSecondsRealtime(0.8f);

			// 손 이동처리
			float _time = 0;
			while (true)
			{
				yield return null;
				// The fraction is _time / moveSpeed. For example, after 0.675 s the hand is
				// halfway from the icon to the target.
				HandIconTrans.position = Vector3.Lerp(startPos, targetPos, (_time / moveSpeed));
				_time += Time.unscaledDeltaTime;
				if (_time >= moveSpeed)
					break;
			}

			// 마지막 부분에서
			yield return new WaitForSecondsRealtime(0.8f);

			// 손 모양 변경
			handImage.sprite = handSprite_Up;
			yield return new WaitForSecondsRealtime(0.8f);
		}
	}

	// 튜토리얼 손을 숨기는 메서드
	public void Hide()
    {
		// IsGameStop is shared with TutorialActionArea, so this runs whenever either of them has
		// paused play.
		if (GameSetting.IsGameStop == false)
			return;
		if (coroutine != null)
			StopCoroutine(coroutine);
		GameSetting.IsGameStop = false;
		Time.timeScale = 1;

		innerBakcgroudnGobj.SetActive(false);
		tutorialHand2Gobj.SetActive(false);
	}
}
