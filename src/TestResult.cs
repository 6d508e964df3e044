/*
 * Debug result panel with eleven text slots. SetValue copies run statistics from GamePlayLog, the
 * clear percent, the hero count and the stage label into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestResult : MonoSingleton<TestResult> {
	[SerializeField] private GameObject inner;
	[SerializeField] private Text item_0;
	[SerializeField] private Text item_1;
	[SerializeField] private Text item_2;
	[SerializeField] private Text item_3;
	[SerializeField] private Text item_4;
	[SerializeField] private Text item_5;
	[SerializeField] private Text item_6;
	[SerializeField] private Text item_7;
	[SerializeField] private Text item_8;
	[SerializeField] private Text item_9;
	[SerializeField] private Text item_10;

	public void Show() {
        inner.SetActive(false);
	}

	public void Hide() {
		inner.SetActive(false);

		if (Setting.isDebug > 0) {
			inner.SetActive(false);
		}
	}

	private void SetValue() {
		item_0.text = GamePlayLog.SavePrisoner.ToString();
		// The int cast truncates play time to whole units.
		item_1.text = ((int)GamePlayLog.PlayTime).ToString();
		item_2.text = StageManager.instance.GetClearPercent().ToString() + "%";
	
		item_3.text = GamePlayLog.Gold.ToString();
		item_4.text = GamePlayLog.KillMonster.ToString();
		item_5.text = GamePlayLog.TrapKill.ToString();
		item_6.text = GamePlayLog.SkillKill.ToString();
		item_7.text = GamePlayLog.BreakBox.ToString();
		item_8.text = GamePlayLog.FindSecretZone.ToString();

		item_9.text = MonoSingleton<HeroManager>.instance.AllCount().ToString();
		// The chapter index is shown one-based and the stage index as stored, so chapter 0, stage
		// 3 reads "1-3".
		item_10.text = StringMaker.Append((GameSetting.Now_ChapterIdx + 1).ToString(), "-", GameSetting.Now_StageIdx.ToString());
	}
}
