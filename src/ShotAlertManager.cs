/*
 * Turns running battle counters from GamePlayLog into count-up alerts. Each Set_ method is called
 * when its counter changes. It reports the count to the mission check and, once the counter has
 * grown by at least its term since the last alert, arms a flag with a show time 1.5 s ahead. The
 * IEUpdate loop polls the flags every 0.15 s and calls the matching Show_ method. That method
 * shows the rise from the last shown value to the current one and remembers the new value. In
 * Unlimited mode the loop never starts, so flags are set but nothing is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShotAlertManager : MonoSingleton<ShotAlertManager>
{
    [SerializeField] ShotAlertItem[] Items;
    /// <summary>
    /// Delay between a threshold being crossed and its alert appearing. Each further Set_ call
    /// inside that window pushes the show time back again, so a burst of kills ends in a single
    /// alert.
    /// </summary>
    const float waitShowTime = 1.5f;

    /// <summary>
    /// State kept per counter: lastValue is the count shown by the last alert, lastTime the
    /// earliest show time, term the rise needed before a new alert, and showCheck whether an alert
    /// is pending.
    /// </summary>
    int lastValue_MonsKill;
    float lastTime_MonsKill;
    const int term_MonsKill = 10;
    bool showCheck_MonsKill;

    int lastValue_SkillKill;
    float lastTime_SkillKill;
    const int term_SkillKill = 5;
    bool showCheck_SkillKill;

    int lastValue_TrapKill;
    float lastTime_TrapKill;
    const int term_TrapKill = 5;
    bool showCheck_TrapKill;

    int lastValue_Saved;
    float lastTime_Saved;
    const int term_Saved = 1;
    bool showCheck_Saved;

    int lastValue_Gold;
    float lastTime_Gold;
    const int term_Gold = 30;
    bool showCheck_Gold;

    int lastValue_BreakBox;
    float lastTime_BreakBox;
    const int term_BreakBox = 15;
    bool showCheck_BreakBox;

    /// <summary>
    /// The secret zone has no term and no delay; any call shows it at the next poll.
    /// </summary>
    int lastValue_SecretZone;    
    bool showCheck_SecretZone;

    private void Awake()
    {
        if (GameSetting.gameType == GameType.Unlimited) return;
        StartCoroutine(IEUpdate());
    }

    public void Show_StageProgressRate()
    {
        if (GameSetting.gameType == GameType.Unlimited) return;
        // If nothing new was cleared since the last progress alert, there is no alert and no heart
        // change.
        if (MonoSingleton<StageManager>.instance.clearTempCount == MonoSingleton<StageManager>.instance.prevClearStageCount) return;

        int allCount = MonoSingleton<StageManager>.instance.AllCountMap();
        // Percentages are truncated. With 40 maps, 10 cleared before and 12 now, the alert counts
        // from 25% up to 30%.
        int lastPercent = (int)((float)MonoSingleton<StageManager>.instance.prevClearStageCount / (float)allCount * 100);
        // Storing the new count here means a second call with no new clears returns at the earlier
        // check.
        MonoSingleton<StageManager>.instance.prevClearStageCount = MonoSingleton<StageManager>.instance.clearTempCount;
        int newPercent = (int)((float)MonoSingleton<StageManager>.instance.prevClearStageCount / (float)allCount * 100);
        
        GetItem().Show(LoadTextData.Get_Common(12), lastPercent, newPercent, ShotAlertTextType.Percent);

        // Heart spending is switched on only once at least one whole percent of the maps is
        // cleared.
        if (newPercent == 0)
            MonoSave<UData_Info>.main.SetHeartSpend(false);
        else
            MonoSave<UData_Info>.main.SetHeartSpend(true);
    }

    IEnumerator IEUpdate()
    {
        while (true)
        {
            // Flags are read up to 0.15 s late, so an alert can appear up to that long after its
            // show time.
            yield return new WaitForSeconds(0.15f);

            if (showCheck_MonsKill && Time.time >= lastTime_MonsKill)
            {
                Show_MonsterKill();
            }

            if (showCheck_SkillKill && Time.time >= lastTime_SkillKill)
            {
                Show_SkillKill();
            }

            if (showCheck_TrapKill && Time.time >= lastTime_TrapKill)
            {
                Show_TrapKill();
            }

            if (showCheck_Saved && Time.time >= lastTime_Saved)
            {
                Show_Saved();
            }

            if (showCheck_Gold && Time.time >= lastTime_Gold)
            {
                Show_Gold();
            }

            if (showCheck_BreakBox && Time.time >= lastTime_BreakBox)
            {
                Show_BreakBox();
            }

            if (showCheck_SecretZone)
            {
                Show_SecrectZone();
            }
        }
    }

    public void Set_MonsterKill()
    {
        GameSetting.CheckShotAlertMission(MissionType.M6_MonsKill, GamePlayLog.KillMonster);

        // With lastValue_MonsKill at 20 and a term of 10, a count of 29 returns here and 30 arms
        // the alert. The mission check above runs on every call either way.
        if (GamePlayLog.KillMonster < lastValue_MonsKill + term_MonsKill) return;

        lastTime_MonsKill = Time.time + waitShowTime;
        showCheck_MonsKill = true;
    }

    void Show_MonsterKill()
    {
        showCheck_MonsKill = false;
        // GamePlayLog is read at show time, so kills made during the 1.5 s wait are included in
        // the target.
        GetItem().Show(LoadTextData.Get_Common(13), lastValue_MonsKill, GamePlayLog.KillMonster, ShotAlertTextType.None);
        lastValue_MonsKill = GamePlayLog.KillMonster;
    }
    
    public void Set_SkillKill()
    {
        GameSetting.CheckShotAlertMission(MissionType.M8_SkillKill, GamePlayLog.SkillKill);

        if (GamePlayLog.SkillKill < lastValue_SkillKill + term_SkillKill) return;

        lastTime_SkillKill = Time.time + waitShowTime;
        showCheck_SkillKill = true;
    }

    void Show_SkillKill()
    {
        showCheck_SkillKill = false;
        GetItem().Show(LoadTextData.Get_Common(14), lastValue_SkillKill, GamePlayLog.SkillKill, ShotAlertTextType.None);
        lastValue_SkillKill = GamePlayLog.SkillKill;
    }

    public void Set_TrapKill()
    {
        GameSetting.CheckShotAlertMission(MissionType.M7_TrapKill, GamePlayLog.TrapKill);

        if (GamePlayLog.TrapKill < lastValue_TrapKill + term_TrapKill) return;

        lastTime_TrapKill = Time.time + waitShowTime;
        showCheck_TrapKill = true;
    }

    void Show_TrapKill()
    {
        showCheck_TrapKill = false;
        GetItem().Show(LoadTextData.Get_Common(15), lastValue_TrapKill, GamePlayLog.TrapKill, ShotAlertTextType.None);
        lastValue_TrapKill = GamePlayLog.TrapKill;
    }
    
    public void Set_Saved()
    {
        GameSetting.CheckShotAlertMission(MissionType.M1_PrisonBreak, GamePlayLog.SavePrisoner);

        if (GamePlayLog.SavePrisoner < lastValue_Saved + term_Saved) return;

        lastTime_Saved = Time.time + waitShowTime;
        showCheck_Saved = true;
    }

    void Show_Saved()
    {
        showCheck_Saved = false;
        GetItem().Show(LoadTextData.Get_Common(16), lastValue_Saved, GamePlayLog.SavePrisoner, ShotAlertTextType.None);
        lastValue_Saved = GamePlayLog.SavePrisoner;
    }

    public void Set_Gold()
    {
        GameSetting.CheckShotAlertMission(MissionType.M5_GetGold, GamePlayLog.Gold);

        if (GamePlayLog.Gold < lastValue_Gold + term_Gold) return;

        lastTime_Gold = Time.time + waitShowTime;
        showCheck_Gold = true;
    }

    void Show_Gold()
    {
        showCheck_Gold = false;
        GetItem().Show(LoadTextData.Get_Common(17), lastValue_Gold, GamePlayLog.Gold, ShotAlertTextType.None);
        lastValue_Gold = GamePlayLog.Gold;
    }
    
    public void Set_BreakBox()
    {
        GameSetting.CheckShotAlertMission(MissionType.M11_BreakBox, GamePlayLog.BreakBox);

        if (GamePlayLog.BreakBox < lastValue_BreakBox + term_BreakBox) return;

        lastTime_BreakBox = Time.time + waitShowTime;
        showCheck_BreakBox = true;
    }

    void Show_BreakBox()
    {
        showCheck_BreakBox = false;
        GetItem().Show(LoadTextData.Get_Common(18), lastValue_BreakBox, GamePlayLog.BreakBox, ShotAlertTextType.None);
        lastValue_BreakBox = GamePlayLog.BreakBox;
    }

    public void Set_SecretZone()
    {
        GameSetting.CheckShotAlertMission(MissionType.M12_SecretZone, GamePlayLog.FindSecretZone);        
        showCheck_SecretZone = true;
    }

    void Show_SecrectZone()
    {
        showCheck_SecretZone = false;
        GetItem().Show(LoadTextData.Get_Common(53), lastValue_SecretZone, GamePlayLog.FindSecretZone, ShotAlertTextType.None);
        // lastValue_SecretZone only sets where the count starts; it is never compared against a
        // term.
        lastValue_SecretZone = GamePlayLog.FindSecretZone;
    }

    /// <summary>
    /// Returns the first idle item. When every item is busy, Items[0] is reused and its Show stops
    /// whatever count it was running. Items must hold at least one entry.
    /// </summary>
    public ShotAlertItem GetItem()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (!Items[i].isActive)
            {
                return Items[i];
            }
        }

        return Items[0];
    }
}
