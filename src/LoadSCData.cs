/*
 * Builds a static chapter-to-stage table of stage definitions from the bundled Stage/Stage XML and
 * provides lookups and map text. Each child of the root becomes an SCStruct, which parses its
 * attributes and first three child nodes and derives its clear bonus. StageMission holds one
 * mission's type index and target, and builds goal and live progress text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public static class LoadSCData {

    /// <summary>
    /// Keyed first by chapter, then by stage, as read from the XML attributes.
    /// </summary>
    public static Dictionary<int, Dictionary<int, SCStruct>> Item = new Dictionary<int, Dictionary<int, SCStruct>>();
    public static XmlDocument Doc;

    /// <summary>
    /// Highest chapter number seen by Ready; stays 0 when no stage is loaded.
    /// </summary>
    public static int LastChapter = 0;

    /// <summary>
    /// Must run once before any lookup. Item is never cleared, so a second call re-adds the same
    /// keys and Dictionary.Add throws.
    /// </summary>
    public static void Init() {
        LoadXml("Stage/Stage");
        Ready();
    }
    public static bool IsExsit(int _cidx, int _idx) {
        if (Item.ContainsKey(_cidx) == false) return false;
        if (Item[_cidx].ContainsKey(_idx) == false) return false;
        return true;
    }
    /// <summary>
    /// Returns null instead of throwing when the chapter or stage is absent, matching IsExsit.
    /// </summary>
    public static SCStruct GetItem(int _cidx, int _idx) {
        if (Item.ContainsKey(_cidx) == false) return null;
        if (Item[_cidx].ContainsKey(_idx) == false) return null;
        return Item[_cidx][_idx];
    }

    public static void LoadXml(string _xmlPath) {
        Doc = new XmlDocument();
        // A missing asset or bad XML is logged and leaves Doc empty.
        try {
            TextAsset textAsset = (TextAsset)Resources.Load(_xmlPath, typeof(TextAsset));
            Doc.LoadXml(textAsset.text);
        }
        catch {
            Debug.LogError("LoadXml failed : ");
        }
    }
    public static void Ready() {
        XmlNode _root = Doc.DocumentElement;
        int _cnt = _root.ChildNodes.Count;

        for (int i = 0; i < _cnt; i++) {
            XmlNode _child = _root.ChildNodes[i];
            int _chapter = int.Parse(_child.Attributes["chapter"].Value);
            int _stage = int.Parse(_child.Attributes["stage"].Value);

            if (Item.ContainsKey(_chapter) == false) {
                Item.Add(_chapter, new Dictionary<int, SCStruct>());
            }

            // Each chapter and stage pair must be unique; a duplicate makes Add throw.
            Item[_chapter].Add(_stage, new SCStruct(_child));

            if (LastChapter < _chapter) {
                LastChapter = _chapter;
            }
        }
    }

    public static string GetUnlimitedMap() {
        string _temp = "Unlimited/Map";
        TextAsset textAsset = (TextAsset)Resources.Load(_temp, typeof(TextAsset));
        return textAsset.text;
    }
}



public struct StageMission {
    public int idx;
    public int value;
    /// <summary>
    /// Always false when constructed.
    /// </summary>
    public bool check;

    public StageMission(int v, int _value) {
        idx = v;
        value = _value;
        check = false;
    }

    public MissionType GetType() {
        return (MissionType)idx;
    }
    public string GetText() {

        // For index 2 the value is treated as seconds, split into minutes for @ and seconds for #.
        // Example: 125 gives 2 and 5.
        if (idx == 2) {
            int _min = value / 60;
            int _sec = value - (_min * 60);
            return LoadTextData.Get_StageGoal(idx).Replace("@", _min.ToString()).Replace("#", _sec.ToString());
        }
        // Other missions let the text table place the target value.
        return LoadTextData.Get_StageGoal(idx, value);
    }

    public string GetNowText() {

        switch ((MissionType)idx) {
            case MissionType.M0_EscapeDungeon:
                return LoadTextData.Get_StageGoal(idx);
            case MissionType.M1_PrisonBreak:
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.SavePrisoner.ToString() + "/" + value);
            // Shows the target split into minutes and seconds plus the elapsed play time,
            // truncated to whole seconds. Example: target 90 and play time 73.6 give 1 and 30,
            // then " (1m 13s)".
            case MissionType.M2_TimeAttack:
                {
                    int _min_t = value / 60;
                    int _sec_t = value - (_min_t * 60);

                    int _min_s = (int)(GamePlayLog.PlayTime / 60);
                    int _sec_s = (int)GamePlayLog.PlayTime - (_min_s * 60);
                    string _sumar = StringMaker.Append(" (", _min_s.ToString(), "m ", _sec_s.ToString(), "s)");

                    return StringMaker.Append(LoadTextData.Get_StageGoal(idx).Replace("@", _min_t.ToString()).Replace("#", _sec_t.ToString()), " ",_sumar);
                }
            case MissionType.M3_AllMonsKill:
                // Progress is kills against the stage's total monster count, appended in brackets.
                string _sum_kill = StringMaker.Append(" (" , GamePlayLog.KillMonster.ToString() , "/" , MonoSingleton<StageManager>.instance.monsAllCount.ToString(), ")");
                return StringMaker.Append(LoadTextData.Get_StageGoal(idx), _sum_kill);
            case MissionType.M4_ProgressClear:
                string _sum_Clear = StringMaker.Append("(" , MonoSingleton<StageManager>.instance.GetClearPercent().ToString() , "%)");
                return StringMaker.Append(LoadTextData.Get_StageGoal(idx), _sum_Clear);
            case MissionType.M5_GetGold:
                // These cases replace @ with "current/target" taken from the play log.
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.Gold.ToString() + "/" + value);

            case MissionType.M6_MonsKill:
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.KillMonster.ToString() + "/" + value);

            case MissionType.M7_TrapKill:
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.TrapKill.ToString() + "/" + value);

            case MissionType.M8_SkillKill:
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.SkillKill.ToString() + "/" + value);

            case MissionType.M9_ClearMemCount:
                return LoadTextData.Get_StageGoal(idx).Replace("@", MonoSingleton<HeroManager>.instance.AllCount().ToString() + "/" + value);

            case MissionType.M10_NoDeath:
                return LoadTextData.Get_StageGoal(idx);

            case MissionType.M11_BreakBox:
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.BreakBox.ToString() + "/" + value);

            case MissionType.M12_SecretZone:
                return LoadTextData.Get_StageGoal(idx).Replace("@", GamePlayLog.FindSecretZone.ToString() + "/" + value);
            default:
                return LoadTextData.Get_StageGoal(idx);
        }
    }
}

/// <summary>
/// One stage definition parsed from an XML node; its bonus and map path derive from its chapter and
/// stage.
/// </summary>
public class SCStruct {
    public int Chapter;
    public int Stage;
    public int P_Chapter;
    public int P_Stage;
    public int prison;
    public Bonus bonusType;
    public int bonusInt;
    public StageMission[] missions = new StageMission[3];

    public float CPR;


    // Constructor
    public SCStruct(XmlNode _xml) {

        // int.Parse throws when any of these attributes is missing or not a number; only cpr is
        // guarded.
        this.Chapter = int.Parse(_xml.Attributes["chapter"].Value);
        this.Stage = int.Parse(_xml.Attributes["stage"].Value);
        this.P_Chapter = int.Parse(_xml.Attributes["p_chapter"].Value);
        this.P_Stage = int.Parse(_xml.Attributes["p_stage"].Value);
        this.prison = int.Parse(_xml.Attributes["prison"].Value);
        // A bad or missing cpr is logged with the chapter and stage and leaves CPR at 0.
        try {
            this.CPR = float.Parse(_xml.Attributes["cpr"].Value, CultureInfo.InvariantCulture);
        }
        catch {
            Debug.Log("Chapter : " + Chapter);
            Debug.Log("Stage : " + Stage);
        }

        // Only the first three child nodes are read, and each needs text and value attributes.
        for (int z = 0; z < 3; z++) {
            missions[z] = new StageMission(int.Parse(_xml.ChildNodes[z].Attributes["text"].Value), int.Parse(_xml.ChildNodes[z].Attributes["value"].Value));
        }
        // Runs after CPR is parsed because the gold reward uses it.
        SetBonus();
    }
    void SetBonus() {
        // Stages above 10 give a gem reward based on the chapter alone; the others give gold based
        // on chapter, stage and CPR.
        if (Stage > 10) {
            bonusType = Bonus.Gem;
            bonusInt = LevelDesing.GetClearRewardSub(Chapter);

        }
        else {
            bonusType = Bonus.Gold;
            bonusInt = LevelDesing.GetClearReward(Chapter, Stage, CPR);
        }
    }

    public string GetMapData() {
        // Example: chapter 2, stage 5 loads Stage/Map_2_5.
        string _temp =  "Stage/Map_" + Chapter.ToString() + "_" + Stage.ToString();
        TextAsset textAsset = (TextAsset)Resources.Load(_temp, typeof(TextAsset));
        return textAsset.text;
    }
    
    /// <summary>
    /// Example: chapter 4 gives a range of 6 to (int)(4 × 1.7 + 3) = 9.
    /// </summary>
    public int GetMinMonsGetGold() {
        return Chapter + 2;
    }
    public int GetMaxMonsGetGold() {
        return (int)((Chapter * 1.7f) + 3f);
    }
}
