/*
 * Runs a free prize wheel. Open shows the panel only when the free reward is available. Btn_Spin
 * picks a target sector, with odds weighted by the value returned from GetFreeRewardRemainingSec,
 * and IEPlayRotate spins the wheel toward that sector's angle. When the wheel stops, GetNowIdx
 * reads the sector back from the angle, and GetItem casts it to RandomPanType, grants it and fills
 * the result image and text. Btn_ResultReward then closes the panel and may open the prison or
 * hero screen, using the nowPick and tempItem values that GetItem left behind.
 */
#undef UNITY_EDITOR
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class RandomPan : MonoSingleton<RandomPan>
{
    #region Value
    /// <summary>
    /// Spin speed in degrees per second during the first second; after that IEPlayRotate divides it
    /// by the elapsed time.
    /// </summary>
    const float rSpeed = 620;

    /// <summary>
    /// Angular width of one sector; sector i is centred on -i * 45 degrees.
    /// </summary>
    const float Turm = 45;
    /// <summary>
    /// Half a sector, subtracted in GetNowIdx so each sector spans 22.5 degrees either side of its
    /// centre.
    /// </summary>
    const float minusTurm = -22.5f;

    /// <summary>
    /// Fixed amounts granted for Gem, Gem2 and each Present pick.
    /// </summary>
    const int r_gem = 15;
    const int r_gem2 = 100;
    const int r_gift = 10;

    /// <summary>
    /// Number of RandomPanType values, set in Awake; GetNowIdx maps any sector index at or beyond
    /// it back to 0.
    /// </summary>
    int maxCount = 0;
    #endregion
    #region UI
    [SerializeField] Animator Anim_result = default;
    [SerializeField] GameObject InnerGobj = default;
    [SerializeField] Transform Trans_Pan = default;
    [SerializeField] Animator Anim_Arrow = default;
    [SerializeField] GameObject Gobj_Content = default;
    [SerializeField] GameObject Gobj_Result = default;
    [SerializeField] GameObject Gobj_BtnPick = default;
    [SerializeField] GameObject Gobj_BtnClose = default;
    [SerializeField] Image Image_reward = default;
    [SerializeField] Text Text_reward = default;
    [SerializeField] Transform Trans_HeroPos = default;
    [SerializeField] Sprite[] Sprite_Rewards = default;
    #endregion
    #region Info
    /// <summary>
    /// Last granted reward, read by Btn_ResultReward to decide which screen to open next.
    /// </summary>
    private RandomPanType nowPick = default;
    /// <summary>
    /// Hero added by the last hero reward; Reset clears it so a hero from an earlier spin is not
    /// opened after a non-hero result.
    /// </summary>
    private UData_Hero_Item tempItem = default;
    #endregion
    #region Tutorial
    /// <summary>
    /// True only when the panel was opened at lobby tutorial step 3; forces both the chosen index
    /// and the spin angle.
    /// </summary>
    bool isFrist = false;
    #endregion
    #region Unit
    private void Awake()
    {
        maxCount = System.Enum.GetValues(typeof(RandomPanType)).Length;
    }
    /// <summary>
    /// Returns the wheel to angle zero and the panel to its pre-spin state: content and spin button
    /// shown, result and close button hidden.
    /// </summary>
    private void Reset()
    {
        isFrist = false;
        tempItem = null;
        Trans_Pan.rotation = Quaternion.Euler(0, 0, 0);
        Anim_result.Play(AnimHash.Idle, 0, 0);

        Gobj_Content.SetActive(true);
        Gobj_Result.SetActive(false);

        Gobj_BtnPick.SetActive(true);
        Gobj_BtnClose.SetActive(false);
    }
    /// <summary>
    /// Returns without showing anything unless the save data reports the free reward as available;
    /// otherwise registers Close with EscapeKey and resets the view.
    /// </summary>
    public void Open()
    {
        if (!MonoSave<UData_Info>.main.CheckingFreeReward())
            return;
        SoundManager.instance.PlayOneShot(28);
        InnerGobj.SetActive(true);
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Reset();
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn && MonoSingleton<LobbyTutorial>.instance.nowTutorialIdx == 3)
            isFrist = true;
        else
            isFrist = false;
        // Sets EscapeKey.isStop for the tutorial visit; IEPlayRotate clears it again once the spin
        // ends.
        if (isFrist)
            MonoSingleton<EscapeKey>.instance.isStop = true;
    }
    /// <summary>
    /// Pairs with the AddAction in Open.
    /// </summary>
    public void Close()
    {
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        InnerGobj.SetActive(false);
    }
    public void Btn_Spin()
    {
        // Availability is checked again because time can pass between Open and the press; if the
        // reward is no longer available the panel just closes.
        if (!MonoSave<UData_Info>.main.CheckingFreeReward())
        {
            Close();
            return;
        }
        // Hiding the spin button keeps a second press from starting another spin coroutine.
        Gobj_BtnPick.SetActive(false);

        int getIdx = 2;
        // Sign is dropped, and day holds whole hours: 7200 seconds gives 2, 3599 gives 0.
        int gm = MonoSave<UData_Info>.main.GetFreeRewardRemainingSec();
        if (gm < 0)
            gm *= -1;
        int day = (int)(gm / 3600.0f);

        // Each band below picks by cumulative thresholds. Example: with day 0 and rdIdx 0.7, the
        // value is not below 0.3 or 0.6 but is below 0.85, so index 6.
        float rdIdx = Random.Range(0.0f, 1.0f);
        if(day <= 1)
        {
            // Indices 1 and 2 get 30 percent each, 6 gets 25, 5 gets 5 and 4 gets 10.
            if (rdIdx < 0.3f) getIdx = 1;
            else if (rdIdx < 0.6f) getIdx = 2;
            else if (rdIdx < 0.85f) getIdx = 6;
            else if (rdIdx < 0.9f) getIdx = 5;
            else getIdx = 4;
        }
        else if(day <= 15)
        {
            // Indices 1 and 6 get 20 percent each, 2 gets 30, 4 gets 28, and 0 and 3 get 1 each.
            if (rdIdx < 0.2f) getIdx = 1;
            else if (rdIdx < 0.4f) getIdx = 6;
            else if (rdIdx < 0.7f) getIdx = 2;
            else if (rdIdx < 0.98f) getIdx = 4;
            else if (rdIdx < 0.99f) getIdx = 0;
            else getIdx = 3;
        }
        else if(day >= 168)
        {
            // Indices 0 and 3 get 40 percent each, 7 gets 20.
            if (rdIdx < 0.4f) getIdx = 0;
            else if (rdIdx < 0.8f) getIdx = 3;
            else getIdx = 7;
        }
        else if(day >= 72)
        {
            // Indices 0 and 3 get 35 percent each, 5 gets 25, 7 gets 5.
            if (rdIdx < 0.35f) getIdx = 0;
            else if (rdIdx < 0.6f) getIdx = 5;
            else if (rdIdx < 0.95f) getIdx = 3;
            else getIdx = 7;
        }
        else
        {
            // Indices 1 and 6 get 15 percent each, 5 gets 25, 4 gets 35, 0 gets 4 and 3 gets 6.
            if (rdIdx < 0.15f) getIdx = 1;
            else if (rdIdx < 0.3f) getIdx = 6;
            else if (rdIdx < 0.55f) getIdx = 5;
            else if (rdIdx < 0.9f) getIdx = 4;
            else if (rdIdx < 0.94f) getIdx = 0;
            else getIdx = 3;
        }

        // Tutorial override, matching the fixed four-turn angle set in IEPlayRotate.
        if (isFrist)
            getIdx = 0;
            
        StartCoroutine(IEPlayRotate(getIdx));
    }

    /// <summary>
    /// Moves nP from 0 toward the negative target angle and rotates Trans_Pan each frame. It ticks
    /// the arrow animation and sound whenever the sector under the pointer changes. Once nP
    /// reaches the target, it waits 1.2 seconds and grants the sector GetNowIdx reads at that
    /// angle.
    /// </summary>
    private IEnumerator IEPlayRotate(int _wantIdx)
    {
        // Held for the whole spin and cleared only after the result is shown.
        MonoSingleton<EscapeKey>.instance.isStop = true;

        float nP = 0;
        int prvIdx = -1;

        float getAngle = GetIdxToAngle(_wantIdx);
        // Exactly four full turns, which GetNowIdx reads as sector 0.
        if (isFrist)
            getAngle = -360 * 4;

        float nTime = 0;
        float tGap = 1;
        while (true)
        {
            yield return null;
            nTime += Time.deltaTime;
            float step = rSpeed * Time.deltaTime;
            // Past one second the step is divided by the elapsed time. At 60 frames per second, a
            // 10.3 degree step becomes about 5.2 at two seconds. The floor of 1 degree per frame
            // keeps the wheel moving at the end.
            if (nTime > tGap)
            {
                step *= (1 / nTime);
                if (step < 1f)
                    step = 1f;
            }

            // The sector is read before this frame's move for the arrow tick; GetItem receives the
            // sector read at the final angle.
            int tempidx = GetNowIdx(nP);
            if (tempidx != prvIdx)
            {
                prvIdx = tempidx;
                Anim_Arrow.Play(AnimHash.Play, 0, 0);
                SoundManager.instance.PlayOneShot(41);
            }
            nP = Mathf.MoveTowards(nP, getAngle, step);
            Trans_Pan.rotation = Quaternion.Euler(new Vector3(0, 0, nP));
            // nP only decreases toward getAngle, so this ends once it reaches the target.
            if (nP <= getAngle) break;
        }
        yield return new WaitForSeconds(1.2f);
        GetItem(GetNowIdx(nP));
        SoundManager.instance.PlayOneShot(30);

        Gobj_BtnClose.SetActive(true);
        Gobj_Result.SetActive(true);
        Anim_result.Play(AnimHash.Play, 0, 0);

        MonoSingleton<EscapeKey>.instance.isStop = false;
    }
    /// <summary>
    /// Marks the free reward as used before granting anything. getValue encodes the result display:
    /// a positive value is an amount to show, 0 means a golden prison, and -1 and -2 mean the two
    /// hero grades. An index that matches no case leaves getValue at 0 and keeps the previous
    /// sprite.
    /// </summary>
    private void GetItem(int _idx)
    {
        MonoSave<UData_Info>.main.UseFreeRewardTime();

        nowPick = RandomPanType.Gold;
        int getValue = 0;
        try { nowPick = (RandomPanType)_idx; }
        catch { nowPick = RandomPanType.Gold; }
        switch (nowPick)
        {
            case RandomPanType.Hero_Rare:
                getValue = -1;
                GetHero(RandomPanType.Hero_Rare);
                break;
            case RandomPanType.Hero_Special:
                getValue = -2;
                GetHero(RandomPanType.Hero_Special);
                break;
            case RandomPanType.Gem:
                getValue = r_gem;
                MonoSave<UData_Info>.main.GainGem(
                    getValue, GemLogType.RandomPan);
                Image_reward.sprite = Sprite_Rewards[0];
                break;
            case RandomPanType.Gem2:
                getValue = r_gem2;
                MonoSave<UData_Info>.main.GainGem(
                    getValue, GemLogType.RandomPan);
                Image_reward.sprite = Sprite_Rewards[1];
                break;
            case RandomPanType.Gold:
                // Half of Prison_1_Price, truncated: a price of 1000 gives 500; Gold2 below gives
                // twice the price.
                getValue = (int)(Setting_Pull.Prison_1_Price * 0.5f);
                MonoSave<UData_Info>.main.GainGold(getValue);
                Image_reward.sprite = Sprite_Rewards[2];
                break;
            case RandomPanType.Gold2:
                getValue = Setting_Pull.Prison_1_Price * 2;
                MonoSave<UData_Info>.main.GainGold(getValue);
                Image_reward.sprite = Sprite_Rewards[3];
                break;
            case RandomPanType.GoldenPrison:
                getValue = 0;
                MonoSave<UData_Info>.main.AddGPNumber();
                Image_reward.sprite = Sprite_Rewards[4];
                break;
            case RandomPanType.Present:
                getValue = r_gift;
                // The integer Range excludes its upper bound, so exactly one of the four present
                // counters gains 10, and the save is written.
                switch (Random.Range(0, 4))
                {
                    case 0:
                        MonoSave<UData_Info>.main.Present_book += getValue;
                        MonoSave<UData_Info>.main.Save();
                        Image_reward.sprite = Sprite_Rewards[5];
                        break;
                    case 1:
                        MonoSave<UData_Info>.main.Present_doll += getValue;
                        MonoSave<UData_Info>.main.Save();
                        Image_reward.sprite = Sprite_Rewards[6];
                        break;
                    case 2:
                        MonoSave<UData_Info>.main.Present_ceramics += getValue;
                        MonoSave<UData_Info>.main.Save();
                        Image_reward.sprite = Sprite_Rewards[7];
                        break;
                    case 3:
                        MonoSave<UData_Info>.main.Present_4leaf += getValue;
                        MonoSave<UData_Info>.main.Save();
                        Image_reward.sprite = Sprite_Rewards[8];
                        break;
                }
                break;
        }
        // Maps the getValue code to the text and effect: amounts are shown as numbers, and 0, -1
        // and -2 get a grade effect with a fixed label.
        if (getValue > 0)
            Text_reward.text = getValue.ToString();
        else if (getValue == 0)
        {
            MonoSingleton<LUI_Effects>.instance.Play_SlotGet(Gobj_Result.transform.position, CustomizeGrade.Legend);
            Text_reward.text = LoadTextData.Get_UI((int)UI.window_lottery_fail_item);
        }
        else if (getValue == -1)
        {
            MonoSingleton<LUI_Effects>.instance.Play_SlotGet(Gobj_Result.transform.position, CustomizeGrade.Unique);
            Text_reward.text = StringMaker.Append(LoadTextData.Get_UI((int)UI.card_unique), " ", LoadTextData.Get_UI((int)UI.window_lottery_get_hero));
        }
        else if (getValue == -2)
        {
            MonoSingleton<LUI_Effects>.instance.Play_SlotGet(Gobj_Result.transform.position, CustomizeGrade.Spacial);
            Text_reward.text = StringMaker.Append(LoadTextData.Get_UI((int)UI.card_special), " ", LoadTextData.Get_UI((int)UI.window_lottery_get_hero));
        }
        else
            Text_reward.text = string.Empty;
    }
    /// <summary>
    /// Picks uniformly among heroes whose ReleaseTeamLevel is at most the current team level; at
    /// least one hero must qualify, since the index comes from Random.Range(0, list.Count).
    /// </summary>
    private int GetRandomHero()
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        int nowStageLv = MonoSave<UData_Info>.main.GetTeamLevel();
        for (int i = 0; i < HeroBaseInfo.instance.Items.Count; i++)
        {
            if (HeroBaseInfo.instance.Items[i].ReleaseTeamLevel <= nowStageLv)
                list.Add(HeroBaseInfo.instance.Items[i].HeroIdx);
        }
        return list[Random.Range(0, list.Count)];
    }
    /// <summary>
    /// Target is four full negative turns past the sector centre, plus a random offset of up to
    /// 19.125 degrees either way. Example: index 3 gives -135 - 1440 = -1575 before the offset.
    /// </summary>
    private float GetIdxToAngle(int _idx)
    {
        const int tRadd = 4;

        int wantRadd = 360 * tRadd;
        float getAngle = (-(_idx * Turm) - wantRadd) + Random.Range(19.125f, -19.125f);

        return getAngle;
    }
    /// <summary>
    /// Inverts GetIdxToAngle. The C# remainder keeps the sign, so -1575 becomes -135. Then (-135 -
    /// 22.5) / 45 = -3.5, which truncates to -3, and the absolute value gives sector 3. An angle of
    /// 0 gives -0.5, which truncates to sector 0.
    /// </summary>
    private int GetNowIdx(float _angle)
    {
        float t = _angle % 360;
        int start = Mathf.Abs((int)((t + minusTurm) / Turm));

        // Angles close to a full negative turn yield an index at or past maxCount, which wraps to
        // 0, the sector straddling zero.
        if (maxCount <= start)
            start = 0;

        return start;
    }
    /// <summary>
    /// Unique grade gets a 20 percent chance of the special option; Special grade never gets it. CP
    /// is a random integer from minCp up to but excluding maxCp. It is turned into a ratio and
    /// stored scaled by 10000, so a ratio of 0.8531 becomes 8531.
    /// </summary>
    private void GetHero(RandomPanType _type)
    {
        NewHeroGrade _grade = NewHeroGrade.Unique;
        bool specialOption = Random.Range(0.0f, 1.0f) < 0.2f ? true : false;

        if (_type == RandomPanType.Hero_Special)
        {
            _grade = NewHeroGrade.Special;
            specialOption = false;
        }

        int rd_hIdx = GetRandomHero();
        int trueLv = MonoSave<UData_Info>.main.GetTeamLevel();
        int minCp = LevelDesing.RandomMinCp(trueLv, PrisonPullType.Gem_0, specialOption);
        int maxCp = LevelDesing.RandomMaxCp(trueLv, PrisonPullType.Gem_0, specialOption);
        Pull_Data _pd = new Pull_Data(rd_hIdx, UnityEngine.Random.Range(minCp, maxCp), _grade);

        HeroState _hs = _pd.GetThisHeroState();
        float calRatio = _hs.GetHopeCpToRatio(_pd.Cp, _pd.GetThisHeroCorrenctionCP(), _pd.SpecialOption);
        int dbPower = (int)(calRatio * 10000);
        tempItem = MonoSave<UData_Hero>.main.AddHero(
        _pd.HeroIdx,
        dbPower,
        _pd.Grade,
        _pd.SpecialOption);
        // The added hero is flagged new and kept in tempItem so Btn_ResultReward can open its info
        // screen.
        tempItem.isNew = true;

        Image_reward.sprite = tempItem.GetUIImage();
    }
    #endregion
    #region Button
    /// <summary>
    /// Closes the wheel first, then opens the prison screen for a golden prison or the hero info
    /// screen for a hero; other rewards only close.
    /// </summary>
    public void Btn_ResultReward()
    {
        Close();
        switch (nowPick)
        {
            case RandomPanType.GoldenPrison:
                MonoSingleton<PrisonManager>.instance.Open();
                break;
            case RandomPanType.Hero_Rare:
            case RandomPanType.Hero_Special:
                if (tempItem != null)
                    MonoSingleton<HeroInfoManager>.instance.Open(tempItem);
                break;
        }
    }
    #endregion
}
