/*
 * Team level panel. Open fills it from the saved team level and star total, registers Close with
 * the escape-key handler and plays the show animation. OpenLevelup adds the level-up sound and
 * effect, and makes Close trigger the lobby tutorial check. Hide only deactivates the panel, apart
 * from Close's hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamLevelInfo : MonoSingleton<TeamLevelInfo> {
	[SerializeField] private Text Text_Level;
	[SerializeField] private Text Text_Exp;
	[SerializeField] private Text Text_HeroCount;
	[SerializeField] private Text Text_Cp;
	[SerializeField] private Text Text_Skill;

	[SerializeField] private GameObject Panel;
	[SerializeField] private Animator thisAnim;
	[SerializeField] private GameObject levelUpEffect;

	private bool isLevelUpOpen;

	public void Open() {
		isLevelUpOpen = false;

		MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
		Panel.SetActive(true);

		thisAnim.Play(AnimHash.Show, 0, 0f);
		levelUpEffect.SetActive(false);

		int _teamLv = MonoSave<UData_Info>.main.GetTeamLevel();
		SetInfo(_teamLv);
	}

	public void OpenLevelup() {
		Open();
		// This is set after Open because Open resets the flag to false.
		isLevelUpOpen = true;
		SoundManager.instance.PlayOneShot(3);
		levelUpEffect.SetActive(true);
	}

	public void Close() {
		MonoSingleton<EscapeKey>.instance.RemoveAction();
		thisAnim.Play(AnimHash.Hide, 0, 0f);

		if (isLevelUpOpen) {
			MonoSingleton<LobbyTutorial>.instance.CheckingTutorial();
		}
	}


	public void Hide() {
		Panel.SetActive(false);
	}

	private void SetInfo(int TeamLv) {
		int _nowStar = MonoSave<UData_Stage>.main.GetAllStar();

		int _nextTeamLvNeedExp = MonoSave<UData_Info>.main.GetLevelExp(TeamLv);
		int _teamLvNeedExp = MonoSave<UData_Info>.main.GetLevelExp(TeamLv - 1);

		// GetLevelExp is read as a cumulative threshold, so both values are shifted to show
		// progress inside the current level. For example, thresholds of 20 and 30 with 25 stars
		// display "5/10".
		bool _isMaxLevel = _nextTeamLvNeedExp == int.MaxValue;
		_nextTeamLvNeedExp -= _teamLvNeedExp;
		_nowStar -= _teamLvNeedExp;

		Text_Level.text = TeamLv.ToString();
		if (_isMaxLevel) {
			Text_Exp.text = "Max";
		}
		else {
			Text_Exp.text = StringMaker.Append(_nowStar.ToString(), "/", _nextTeamLvNeedExp.ToString());
		}

		int _maxDeck = MonoSave<UData_Info>.main.GetMaxBattleDeck(TeamLv);
		Text_HeroCount.text = StringMaker.Append(@"x ", _maxDeck.ToString());
		Text_Cp.text = StringMaker.Append(LevelDesing.RandomMinCp(TeamLv, PrisonPullType.Free, false).ToString(), @"-", LevelDesing.RandomMaxCpPlus(TeamLv, PrisonPullType.Gem_1).ToString());

		// The cast truncates, so a ratio of 1.257 shows "+25%".
		int _skill = (int)((LevelDesing.GetLevelToCPR(TeamLv) - 1) * 100f);
		Text_Skill.text = StringMaker.Append("+", _skill.ToString(), "%");
	}
}
