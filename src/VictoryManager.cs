/*
 * Runs the stage-clear screen. Show records the clear, counts mission stars, fills the score texts
 * and grants the first-clear reward. It then hands out hero experience, decides whether to offer
 * an ad for bonus gold, saves, and starts IEShow, which animates the panel, missions and stars
 * before enabling the bottom buttons. Show sets nowStar, isBonus, bonusGold and bonusExp, and
 * IEShow and the ad callback Get_GoldAds read them later, so Show must run first. CheckMission is
 * static and tests one mission against the GamePlayLog counters and StageManager state.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryManager : MonoSingleton<VictoryManager>
{
    [SerializeField]
    private GameObject VictoryBackgroundCanvas;
    [SerializeField]
    private GameObject InnerGObj;
    [SerializeField]
    private Animator thisAnim;
    [SerializeField]
    private Animator[] StarAnims;
    [SerializeField]
    private Animator[] MissionAnims;
    [SerializeField]
    private Image[] Mission_Images;
    [SerializeField]
    private Text[] Mission_Texts;
    [SerializeField]
    private Text ResultScore_Completeness;
    [SerializeField]
    private Text ResultScore_Time;
    [SerializeField]
    private Text ResultScore_Gold;
    [SerializeField]
    private Text ResultScore_Escaped;
    [SerializeField]
    private GameObject BottomBtnObj;
    [SerializeField]
    private Sprite MissionIcon_T;
    [SerializeField]
    private Sprite BonusImage_Gold;
    [SerializeField]
    private Sprite BonusImage_Gem;
    [SerializeField]
    private GameObject BonusGobj;
    [SerializeField]
    private Image BonusImage;
    [SerializeField]
    private Text BonusText;
    [SerializeField]
    private VictoryHeroItem[] hItems;
    [SerializeField]
    private GameObject Gobj_GoldAd;
    [SerializeField]
    private Text Text_GoldAd;

    /// <summary>
    /// Number of passed missions, 0 to 3. It is stored with the clear and decides how many star
    /// animations play.
    /// </summary>
    private int nowStar;

    /// <summary>
    /// True when this stage had not been cleared before this win. It selects the first-clear
    /// reward, full experience and the lower ad gold rate.
    /// </summary>
    private bool isBonus;

    private int bonusExp = 0;

    private int bonusGold = 0;

    /// <summary>
    /// Makes Get_GoldAds grant its reward at most once for this instance, even if the ad callback
    /// fires more than once.
    /// </summary>
    private bool isAdGoldBonus = false;

    public void Show()
    {
        MonoSingleton<TestResult>.instance.Show();
        MonoSave<UData_Info>.main.SetHeartSpend(false);

        GameSetting.returnType = LobbyReturnType.Home_Win;
        this.BonusGobj.SetActive(false);
        GameSetting.result = GameResult.Clear;
        MonoSingleton<GestureManager>.instance.Hide();
        this.BottomBtnObj.SetActive(false);
        this.SetMission();
        this.isBonus = false;
        // Checked before ClearStage below records this clear. Reversing the two would make every
        // win look like a repeat clear.
        if (!MonoSave<UData_Stage>.main.IsClearStage(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx))
        {
            this.isBonus = true;
        }
        // SetMission has already run, so nowStar holds the star count that gets stored here.
        MonoSave<UData_Stage>.main.ClearStage(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, this.nowStar);
        this.ResultScore_Completeness.text = MonoSingleton<StageManager>.instance.GetClearPercent().ToString() + "%";
        this.ResultScore_Time.text = GamePlayLog.GetStringTime();
        this.ResultScore_Gold.text = GamePlayLog.Gold.ToString();
        this.ResultScore_Escaped.text = GamePlayLog.SavePrisoner.ToString();

        // Runs after the gold text is filled, so the shown gold leaves out a first-clear gold
        // reward. The ad bonus below is computed from GamePlayLog.Gold with that reward included.
        this.SetBonus();
        MonoSingleton<GameManager>.instance.SetEndGameAnalytics("sClear");
        base.StartCoroutine(this.IEShow());
        bool isRewardSkipped = false;
        // Stages with an index above 10 get no hero experience, no ad offer and no result log
        // entry.
        if (GameSetting.Now_StageIdx > 10)
        {
            isRewardSkipped = true;
        }
        if (!isRewardSkipped)
        {
            int heroSlot = 0;
            // Example: chapter 1, stage 2 gives stageNumber 8, so exp = (0.35 × 10)^2.75 ≈ 31.3,
            // truncated to 31. A repeat clear keeps 15 percent, which is 4.
            int stageNumber = GameSetting.Now_ChapterIdx * 6 + GameSetting.Now_StageIdx;
            int exp = (int)Mathf.Pow(0.35f * (float)(stageNumber + 2), 2.75f);
            if (!this.isBonus)
            {
                exp = (int)((float)exp * 0.15f);
            }

            // On a repeat clear of an early stage, truncation can drop exp to 0, so at least 1 is
            // always granted.
            if (exp <= 0)
            {
                exp = 1;
            }

            // Extra experience granted only after a watched ad: 30 percent of exp, at least 1. For
            // example, 31 gives 9.
            bonusExp = (int)((float)exp * 0.3f);
            if (bonusExp < 1)
            {
                bonusExp = 1;
            }

            // Only battle-deck heroes receive experience, filling hItems in order. The deck must
            // not hold more heroes than hItems has slots.
            for (int i = 0; i < MonoSave<UData_Hero>.main.GetCount(); i++)
            {
                if (MonoSave<UData_Hero>.main.Items[i].IsBattleDeck())
                {
                    this.hItems[heroSlot].Show(MonoSave<UData_Hero>.main.Items[i], exp);
                    this.hItems[heroSlot].Play();
                    heroSlot++;
                }
            }

            // The offer needs a ready rewarded video and a chapter index of 1 or higher; otherwise
            // the button stays hidden.
            if (AdVideoManager.instance.IsRewardReady())
            {
                if (GameSetting.Now_ChapterIdx >= 1)
                {
                    // A repeat clear multiplies run gold by a random factor in [1, 2], a first
                    // clear by 0.5. For example, 800 gold on a first clear offers 400, while a
                    // repeat with a roll of 1.5 gives 1200, which is capped to 1000.
                    if (!this.isBonus)
                    {
                        bonusGold = (int)((float)GamePlayLog.Gold * UnityEngine.Random.Range(1f, 2f));
                    }
                    else
                    {
                        bonusGold = (int)((float)GamePlayLog.Gold * 0.5f);
                    }

                    if (this.bonusGold > 1000)
                    {
                        bonusGold = 1000;
                    }
                    this.Gobj_GoldAd.SetActive(true);
                    this.Text_GoldAd.text = StringMaker.Append("GOLD ", this.bonusGold.ToString());
                }
                else
                {
                    this.Gobj_GoldAd.SetActive(false);
                }
            }
            else
            {
                this.Gobj_GoldAd.SetActive(false);
            }
        }
        else
        {
            this.Gobj_GoldAd.SetActive(false);
        }

        // Closeness and hero data are saved whichever reward branch ran above.
        MonoSave<UData_Hero>.main.SetCloseness(GamePlayLog.PlayTime);
        MonoSave<UData_Hero>.main.Save();
        MonoSingleton<GameManager>.instance.SaveData();
        if (!isRewardSkipped)
        {
            MonoSave<Udata_Log>.main.SetResult(StageResult.Clear, GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, MonoSingleton<SavePoint>.instance.RelayUse, Delivery.heroDeliverys.Count, MonoSingleton<HeroManager>.instance.AllCount(), isBonus, MonoSingleton<StageManager>.instance.GetClearPercent(), nowStar);
        }
    }

    /// <summary>
    /// Always reads exactly three missions. Passed ones get the MissionIcon_T sprite; failed ones
    /// keep the sprite their image already has.
    /// </summary>
    private void SetMission()
    {
        nowStar = 0;
        for (int i = 0; i < 3; i++)
        {
            this.Mission_Texts[i].text = GameSetting.Missions[i].GetText();
            if (VictoryManager.CheckMission(GameSetting.Missions[i], false))
            {
                this.nowStar++;
                this.Mission_Images[i].sprite = this.MissionIcon_T;
            }
        }
    }

    /// <summary>
    /// Only on a first clear: adds the stage's configured gold or gem reward from LoadSCData to the
    /// run totals and shows it. Other bonus types leave the reward panel untouched.
    /// </summary>
    private void SetBonus()
    {
        if (!this.isBonus)
        {
            return;
        }
        SCStruct item = LoadSCData.GetItem(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx);
        switch (item.bonusType)
        {
            case Bonus.Gold:
                GamePlayLog.Gold += item.bonusInt;
                this.BonusImage.sprite = this.BonusImage_Gold;
                this.BonusText.text = StringMaker.Append("X ", item.bonusInt.ToString());
                break;
            case Bonus.Gem:
                GamePlayLog.Gem += item.bonusInt;
                this.BonusImage.sprite = this.BonusImage_Gem;
                this.BonusText.text = StringMaker.Append("X ", item.bonusInt.ToString());
                break;
        }
    }

    /// <summary>
    /// Returns whether one mission is met by the current run counters. The escape mission passes
    /// only when _isPlaying is false, and mission types not listed return false.
    /// </summary>
    public static bool CheckMission(StageMission _mission, bool _isPlaying = false)
    {
        switch (_mission.GetType())
        {
            case MissionType.M0_EscapeDungeon:
                {
                    return !_isPlaying;
                }
            case MissionType.M1_PrisonBreak:
                {
                    if (_mission.value <= GamePlayLog.SavePrisoner)
                    {
                        return true;
                    }
                    break;
                }
            // Time attack passes when play time is at or below the mission value, the opposite
            // direction from the count missions.
            case MissionType.M2_TimeAttack:
                {
                    if (_mission.value >= GamePlayLog.PlayTime)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M3_AllMonsKill:
                {
                    if (MonoSingleton<StageManager>.instance.monsAllCount <= GamePlayLog.KillMonster)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M4_ProgressClear:
                {
                    // Compares StageManager.clearTempCount with the number of entries in its map.
                    if (MonoSingleton<StageManager>.instance.clearTempCount >= MonoSingleton<StageManager>.instance.map.Count)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M5_GetGold:
                {
                    if (_mission.value <= GamePlayLog.Gold)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M6_MonsKill:
                {
                    if (_mission.value <= GamePlayLog.KillMonster)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M7_TrapKill:
                {
                    if (_mission.value <= GamePlayLog.TrapKill)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M8_SkillKill:
                {
                    if (_mission.value <= GamePlayLog.SkillKill)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M9_ClearMemCount:
                {
                    if (_mission.value <= MonoSingleton<HeroManager>.instance.AllCount())
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M10_NoDeath:
                {
                    // Any dead hero or prisoner fails this mission; the mission value is not read.
                    if (GamePlayLog.DeadHero == 0 && GamePlayLog.DeadPrisoner == 0)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M11_BreakBox:
                {
                    if (_mission.value <= GamePlayLog.BreakBox)
                    {
                        return true;
                    }
                    break;
                }
            case MissionType.M12_SecretZone:
                {
                    if (_mission.value <= GamePlayLog.FindSecretZone)
                    {
                        return true;
                    }
                    break;
                }
        }
        return false;
    }

    /// <summary>
    /// Runs on scaled time. The panel shows, 0.7 s later the three missions appear 0.4 s apart,
    /// then one star per passed mission plays 0.38 s apart, with a 0.35 s pause instead when none
    /// passed. The bottom buttons appear only at the end, so Next cannot be pressed mid-sequence.
    /// </summary>
    private System.Collections.IEnumerator IEShow()
    {
        VictoryBackgroundCanvas.SetActive(true);
        this.InnerGObj.SetActive(true);
        SoundManager.instance.Play(2);
        SoundManager.instance.BGMStop();
        this.thisAnim.Play(AnimHash.Show, 0, 0f);
        yield return new WaitForSeconds(0.7f);
        this.MissionAnims[0].Play(AnimHash.Show, 0, 0f);
        yield return new WaitForSeconds(0.4f);
        this.MissionAnims[1].Play(AnimHash.Show, 0, 0f);
        yield return new WaitForSeconds(0.4f);
        this.MissionAnims[2].Play(AnimHash.Show, 0, 0f);
        yield return new WaitForSeconds(0.4f);
        if (this.nowStar == 0)
        {
            yield return new WaitForSeconds(0.35f);
        }
        if (this.nowStar >= 1)
        {
            this.StarAnims[0].Play(AnimHash.Show, 0, 0f);
            yield return new WaitForSeconds(0.38f);
        }
        if (this.nowStar >= 2)
        {
            this.StarAnims[1].Play(AnimHash.Show, 0, 0f);
            yield return new WaitForSeconds(0.38f);
        }
        if (this.nowStar >= 3)
        {
            this.StarAnims[2].Play(AnimHash.Show, 0, 0f);
            yield return new WaitForSeconds(0.38f);
        }
        this.BottomBtnObj.SetActive(true);
        // The bonus animation plays only on a first clear, matching SetBonus.
        if (this.isBonus)
        {
            this.thisAnim.Play("Bonus", 0, 0f);
        }
        yield break;
    }

    public void Btn_Next()
    {
        MonoSingleton<GameManager>.instance.Btn_NextStage();
    }

    public void Btn_GoldAds()
    {
        // Hidden before the video so the ad cannot be started twice. The reward arrives only
        // through the Get_GoldAds callback.
        this.Gobj_GoldAd.SetActive(false);
        AdVideoManager.instance.PlayVideo(new EventDelegate(this.Get_GoldAds), "BonusGold");
    }

    private void Get_GoldAds()
    {
        if (isAdGoldBonus)
        {
            return;
        }
        isAdGoldBonus = true;

        // The gold goes straight to the saved account total, not to GamePlayLog, and the
        // battle-deck heroes are shown again with bonusExp.
        MonoSave<UData_Info>.main.GainGold(this.bonusGold);

        int heroSlot = 0;
        for (int i = 0; i < MonoSave<UData_Hero>.main.GetCount(); i++)
        {
            if (MonoSave<UData_Hero>.main.Items[i].IsBattleDeck())
            {
                this.hItems[heroSlot].Show(MonoSave<UData_Hero>.main.Items[i], bonusExp);
                this.hItems[heroSlot].Play();
                heroSlot++;
            }
        }
        MonoSave<UData_Hero>.main.Save();
    }
}
