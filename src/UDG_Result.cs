/*
 * Runs the end-of-run result screen for the endless dungeon. Show records the reward and high
 * score, fills the floor, score, gold and gem texts, hides the buttons and starts IEResultPlay.
 * That coroutine reveals the point animations one after another and pauses on the best-score
 * banner when SetReward found a new record. It then grants hero experience and finally shows the
 * buttons. The static Get methods build a hero's experience from a level-based maximum, scaled by
 * how close the run came to a target floor and by how many floors were jumped.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EnumKeys;
using Firebase.Analytics;

public class UDG_Result : MonoSingleton<UDG_Result>
{
    [SerializeField] private GameObject Gobj_Background;
    [SerializeField] private GameObject Gobj_Inner;
    [SerializeField] private Text Text_floor;
    [SerializeField] private Text Text_Score;
    [SerializeField] private Text Text_Gold;
    [SerializeField] private Text Text_Gem;

    [SerializeField] private Animator[] Anim_points;

    [SerializeField] private VictoryHeroItem[] hItems;

    [SerializeField] private GameObject Gobj_Btns;

    [SerializeField] private GameObject Gobj_BestScore;
    [SerializeField] private Text Text_BestScore;

    private int Result_Gold, Result_Gem;
    private bool isNewHighScore;

    /// <summary>
    /// SetReward must run first, because it fills Result_Gold, Result_Gem and the best-score text
    /// that are read below.
    /// </summary>
    public void Show() {
        AdmobManager.instance.Show_BotBanner();
        SetReward();

        Text_floor.text = LoadTextData.Get_Common((int)TextData_Common.UDG_floor, GameSetting.Now_UDG_Floor.ToString());

        Text_Score.text = MonoSingleton<UDG_UInfo>.instance.NowPoint.ToString("N0");

        Text_Gold.text = Result_Gold.ToString("N0");
        Text_Gem.text = Result_Gem.ToString("N0");

        Gobj_Btns.SetActive(false);

        Gobj_Background.SetActive(true);
        Gobj_Inner.SetActive(true);

        // Each point animator restarts its Idle state from time zero, so the reveal sequence
        // begins from the same state every time the screen opens.
        for (int i = 0; i < Anim_points.Length; i++) {
            Anim_points[i].Play(AnimHash.Idle, 0, 0f);
        }

        SoundManager.instance.BGM_FadeOut();
        StartCoroutine(IEResultPlay());
    }

    private void SetReward() {
        Result_Gold = MonoSingleton<UDG_UInfo>.instance.Get_Gold;
        Result_Gem = MonoSingleton<UDG_UInfo>.instance.Get_Gem;

        // The banner text and the leaderboard post happen only when SetClear reports a new record
        // for this score and floor.
        if (MonoSave<UData_Stage>.main.UnDG.SetClear(MonoSingleton<UDG_UInfo>.instance.NowPoint, GameSetting.Now_UDG_Floor)) {
            isNewHighScore = true;
            Text_BestScore.text = MonoSingleton<UDG_UInfo>.instance.NowPoint.ToString();
            GooglePlayManager.instance.SetLeaderBoard_UDG(false);
        }
        // The empty catch swallows any exception from the analytics call, so logging never stops
        // the result screen.
        try {
            FirebaseAnalytics.LogEvent("UDG", new Parameter[]{
                    new Parameter("Floor", GameSetting.Now_UDG_Floor.ToString()),
                    new Parameter("Score", MonoSingleton<UDG_UInfo>.instance.NowPoint.ToString()),
                    new Parameter("Gold", Result_Gold.ToString()),
                    new Parameter("Gem", Result_Gem.ToString()),
                    new Parameter("Time", (double)GamePlayLog.PlayTime)
                });
        } catch { }
    }

    /// <summary>
    /// The level's max experience is multiplied by 150 and divided by a curve that grows a little
    /// faster than the level, and a flat 1000 is added.
    /// </summary>
    public static float GetMaximumExp(int _lv) {
        int maxExp = UData_Hero_Item.GetMaxExp(_lv);
        return 150 * maxExp / (Mathf.Pow(_lv + 0.5f, 1.25f) + _lv) + 1000;
    }

    /// <summary>
    /// This is the floor a hero of this level is measured against. For example, level 10 gives 10 *
    /// 1.15 + 20 = 31.5.
    /// </summary>
    public static float GetTargetFloor(int _lv) {
        return _lv * 1.15f + 20;
    }

    /// <summary>
    /// Takes the fifth power of the reached floor over the target floor, capped at 1. At level 10,
    /// reaching floor 15 gives (15 / 31.5)^5 ≈ 0.024, and any floor at or past 31.5 gives 1.
    /// </summary>
    public static float GetTFFactor(int _lv) {
        float ret = Mathf.Pow(GameSetting.Now_UDG_Floor / GetTargetFloor(_lv), 5.0f);
        if (ret > 1.0f) ret = 1.0f;
        return ret;
    }

    /// <summary>
    /// Each jump counts as ten floors. One jump at level 10 gives sqrt(1 - 10 / 31.5) ≈ 0.83.
    /// </summary>
    public static float GetSkipFactor(int _lv) {
        float jCount = MonoSingleton<UDG_UInfo>.instance.JumpingCount * 10;
        float target = GetTargetFloor(_lv);
        return Mathf.Pow(Mathf.Max(0.0f, 1.0f - jCount / target), 0.5f);
    }

    /// <summary>
    /// The product of the three factors is truncated to int, so a run far below the target floor
    /// earns almost none of the maximum.
    /// </summary>
    public static int GetHeroExp(int _lv) {
        return (int)(GetMaximumExp(_lv) * GetTFFactor(_lv) * GetSkipFactor(_lv));
    }

    /// <summary>
    /// Needs at least four point animators. Each reveal follows a 0.4 s wait, a sound and a 0.1 s
    /// wait, so the four appear about half a second apart.
    /// </summary>
    private IEnumerator IEResultPlay() {
        yield return new WaitForSeconds(0.25f);
        Anim_points[0].Play(AnimHash.Play, 0, 0f);

        yield return new WaitForSeconds(0.4f);
        SoundManager.instance.PlayOneShot(70);
        yield return new WaitForSeconds(0.1f);
        Anim_points[1].Play(AnimHash.Play, 0, 0f);

        yield return new WaitForSeconds(0.4f);
        SoundManager.instance.PlayOneShot(70);
        yield return new WaitForSeconds(0.1f);
        Anim_points[2].Play(AnimHash.Play, 0, 0f);

        yield return new WaitForSeconds(0.4f);
        SoundManager.instance.PlayOneShot(70);
        yield return new WaitForSeconds(0.1f);
        Anim_points[3].Play(AnimHash.Play, 0, 0f);

        yield return new WaitForSeconds(0.4f);
        SoundManager.instance.PlayOneShot(70);
        yield return new WaitForSeconds(0.1f);

        // Holds the best-score banner for two extra seconds before experience is granted.
        if (isNewHighScore) {
            Gobj_BestScore.SetActive(true);
            SoundManager.instance.PlayOneShot(30);
            yield return new WaitForSeconds(2.0f);
        }

        SetExpHero();

        SetBtns();
    }

    /// <summary>
    /// Walks every saved hero and hands each one in the battle deck, with the experience for its
    /// level, to the next hItems slot in order. hItems therefore needs at least as many entries as
    /// there are deck heroes. The hero data is saved once afterwards.
    /// </summary>
    private void SetExpHero() {
        int idx = 0;
        for (int i = 0; i < MonoSave<UData_Hero>.main.GetCount(); i++) {
            if (MonoSave<UData_Hero>.main.Items[i].IsBattleDeck()) {
                int heroExp = GetHeroExp(MonoSave<UData_Hero>.main.Items[i].level);
                hItems[idx].Show(MonoSave<UData_Hero>.main.Items[i], heroExp);
                hItems[idx].Play();
                idx++;
            }
        }

        MonoSave<UData_Hero>.main.Save();
    }

    private void SetBtns() {
        Gobj_Btns.SetActive(true);
    }

    public void Btn_ShowRank() {
        GooglePlayManager.instance.ShowLeaderboard_UDG();
    }

    public void Btn_GoHome() {
        MonoSingleton<GameManager>.instance.BackLobby();
    }
    
}
