/*
 * Tracks per-stage progress as a chapter-to-stage dictionary of Struct_UData_Stage records, plus
 * the endless-dungeon record, each encrypted under its own PlayerPrefs key. AddItem creates
 * records on demand whenever a stage is tried, cleared, lost or read, and each change is saved
 * right after it. A clear records new stars as pending NewStar until SetCheckingNewNOld
 * acknowledges them; GetAllStar leaves pending stars out, so team level in UData_Info rises only
 * after acknowledgement. A first clear of stage 6 in chapters 0 to 14 increments a Google Play
 * Games achievement, and a game over flags a heart to be spent by UData_Info.
 */
using System.Collections.Generic;
using UnityEngine;

public class UData_Stage : MonoSave<UData_Stage>
{
    /// <summary>
    /// A field rather than a property, so calls such as UnDG.SetClear change this stored struct in
    /// place.
    /// </summary>
    public UData_UnlimitedDG UnDG;

    public static int LastSelectedChapter = 0;

    public Dictionary<int, Dictionary<int, Struct_UData_Stage>> Items = new Dictionary<int, Dictionary<int, Struct_UData_Stage>>();
    /// <summary>
    /// Outcome and record of the latest try, clear or game over; lastStageInfo refers to the same
    /// object held in Items, so later edits to that record show through it.
    /// </summary>
    public StageResult lastResult = StageResult.None;
    public Struct_UData_Stage lastStageInfo;

    string PKeyName2;

    public UData_Stage()
    {

    }
    public override void Init()
    {
        // The second key is built before Load, which reads it.
        PKeyName2 = StringMaker.Append(PKeyName, "qwe");
        Load();

        LastSelectedChapter = GetLastClearChapter();
    }

    /// <summary>
    /// Writes both blobs, then flushes once; SaveItem and SaveUDG flush on their own only when
    /// isOnly is true.
    /// </summary>
    public override void Save()
    {
        SaveItem();
        SaveUDG();
        PlayerPrefs.Save();
    }


    public void SaveItem(bool isOnly = false)
    {
        PlayerPrefs.SetString(PKeyName, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(Items), GetKey()));

        if (isOnly)
        {
            PlayerPrefs.Save();
        }
    }

    public void SaveUDG(bool isOnly = false)
    {
        PlayerPrefs.SetString(PKeyName2, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(UnDG), GetKey()));

        if (isOnly)
        {
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// A missing or unreadable stage blob becomes an empty dictionary, and an unreadable dungeon
    /// blob becomes UData_UnlimitedDG.Zero(); the two keys fall back independently.
    /// </summary>
    public override void Load()
    {
        string _loadUD = PlayerPrefs.GetString(PKeyName);
        _loadUD = EncryptionByPhrase.Decrypt(_loadUD, GetKey());
        try
        {
            Items = Serializer.Deserialize<Dictionary<int, Dictionary<int, Struct_UData_Stage>>>(_loadUD);
        }
        catch
        {
            Items = new Dictionary<int, Dictionary<int, Struct_UData_Stage>>();
        }


        _loadUD = PlayerPrefs.GetString(PKeyName2);
        _loadUD = EncryptionByPhrase.Decrypt(_loadUD, GetKey());
        try
        {
            UnDG = Serializer.Deserialize<UData_UnlimitedDG>(_loadUD);
        }
        catch
        {
            UnDG = UData_UnlimitedDG.Zero();
        }
    }

    public bool IsExsit(int _Chapter, int _Stage)
    {
        if (Items == null)
            return false;

        if (!Items.ContainsKey(_Chapter))
            return false;

        if (!Items[_Chapter].ContainsKey(_Stage))
            return false;

        return true;
    }

    /// <summary>
    /// Reading a missing stage creates and saves an empty record, so this call can write to
    /// PlayerPrefs.
    /// </summary>
    public Struct_UData_Stage GetStage(int _Chapter, int _Stage)
    {
        if (!IsExsit(_Chapter, _Stage))
            return AddItem(_Chapter, _Stage);

        return Items[_Chapter][_Stage];
    }

    public bool IsClearStage(int _Chapter, int _Stage)
    {
        if (!IsExsit(_Chapter, _Stage))
            return false;

        return Items[_Chapter][_Stage].Clear;
    }

    /// <summary>
    /// Fills in whichever levels are missing and leaves existing records untouched; it saves even
    /// when nothing was added.
    /// </summary>
    public Struct_UData_Stage AddItem(int _Chapter, int _Stage)
    {
        if (Items == null)
            Items = new Dictionary<int, Dictionary<int, Struct_UData_Stage>>();

        if (!Items.ContainsKey(_Chapter))
            Items.Add(_Chapter, new Dictionary<int, Struct_UData_Stage>());

        if (!Items[_Chapter].ContainsKey(_Stage))
            Items[_Chapter].Add(_Stage, new Struct_UData_Stage(_Chapter, _Stage));

        SaveItem(true);

        return Items[_Chapter][_Stage];
    }

    /// <summary>
    /// Counts a try and resets lastResult to None until the stage ends; saved at once.
    /// </summary>
    public void TryStage(int _Chapter, int _Stage)
    {
        if (!IsExsit(_Chapter, _Stage))
            AddItem(_Chapter, _Stage);

        Items[_Chapter][_Stage].AddTry();
        lastResult = StageResult.None;
        lastStageInfo = Items[_Chapter][_Stage];

        SaveItem(true);
    }

    /// <summary>
    /// Clear is permanent and Star only rises. A stage holding 1 star cleared with 3 gets NewStar
    /// 2, Star 3 and IsNew, and stays pending until SetCheckingNewNOld; clearing it again with 3
    /// changes no stars.
    /// </summary>
    public void ClearStage(int _Chapter, int _Stage, int _getStar)
    {
        if (!IsExsit(_Chapter, _Stage))
            AddItem(_Chapter, _Stage);

        bool _isNew = false;

        // Must be read before Clear is set below, since it marks the first clear that drives the
        // achievement step.
        if (!Items[_Chapter][_Stage].Clear)
            _isNew = true;

        Items[_Chapter][_Stage].Clear = true;

        if (Items[_Chapter][_Stage].Star < _getStar)
        {
            Items[_Chapter][_Stage].NewStar = _getStar - Items[_Chapter][_Stage].Star;
            Items[_Chapter][_Stage].Star = _getStar;
            Items[_Chapter][_Stage].IsNew = true;
        }

        lastResult = StageResult.Clear;
        lastStageInfo = Items[_Chapter][_Stage];

        SaveItem(true);

        // Achievements depend on stage index 6 and its first clear only; chapters above 14 trigger
        // none.
        if(_Stage == 6 && _isNew)
        {
            switch (_Chapter)
            {
                case 0:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement___3);
                    break;
                case 1:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_5);
                    break;
                case 2:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_6);
                    break;
                case 3:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_7);
                    break;
                case 4:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_8);
                    break;
                case 5:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_9);
                    break;
                case 6:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_10);
                    break;
                case 7:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_11);
                    break;
                case 8:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_12);
                    break;
                case 9:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_13);
                    break;
                case 10:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_14);
                    break;
                case 11:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_15);
                    break;
                case 12:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_16);
                    break;
                case 13:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_17);
                    break;
                case 14:
                    GooglePlayManager.instance.OnePointIncressAchievement(GPGSIds.achievement_18);
                    break;
            }
        }
    }

    /// <summary>
    /// Records the loss without changing the stage record and sets UData_Info's heart-spend flag,
    /// which CheckingHeartSpend later turns into one spent heart.
    /// </summary>
    public void GameOverStage(int _Chapter, int _Stage)
    {
        if (!IsExsit(_Chapter, _Stage))
            AddItem(_Chapter, _Stage);

        lastResult = StageResult.Gameover;
        lastStageInfo = Items[_Chapter][_Stage];

        MonoSave<UData_Info>.main.SetHeartSpend(true);
    }


    /// <summary>
    /// Returns the largest chapter key in Items whether or not any stage in it is cleared, since a
    /// try alone adds the chapter; 0 when empty.
    /// </summary>
    public int GetLastClearChapter()
    {
        int _max = 0;

        if (Items == null)
            return 0;

        foreach (int _cIdx in Items.Keys)
        {
            if (_max < _cIdx)
                _max = _cIdx;
        }

        return _max;
    }

    public int GetAllStar()
    {
        int _score = 0;

        if(Items != null)
        {
            foreach (int _cIdx in Items.Keys)
            {
                if(Items[_cIdx] != null)
                {
                    foreach (Struct_UData_Stage _SUD in Items[_cIdx].Values)
                    {
                        // Pending NewStar is subtracted so unacknowledged stars do not count yet:
                        // Star 3 with NewStar 2 adds 1.
                        _score += _SUD.Star - _SUD.NewStar;
                    }
                }
            }
        }

        return _score;
    }

    /// <summary>
    /// Sum of pending stars over records still flagged IsNew.
    /// </summary>
    public int GetCheckingNew()
    {
        int _score = 0;

        if (Items != null)
        {
            foreach (int _cIdx in Items.Keys)
            {
                if (Items[_cIdx] != null)
                {
                    foreach (Struct_UData_Stage _SUD in Items[_cIdx].Values)
                    {
                        if(_SUD.IsNew)
                            _score += _SUD.NewStar;
                    }
                }
            }
        }

        return _score;
    }

    /// <summary>
    /// Struct_UData_Stage is a class, so changing the loop variable edits the stored records, and
    /// the dictionaries themselves are not modified while iterating.
    /// </summary>
    public void SetCheckingNewNOld()
    {
        if (Items != null)
        {
            foreach (int _cIdx in Items.Keys)
            {
                if (Items[_cIdx] != null)
                {
                    foreach (Struct_UData_Stage _SUD in Items[_cIdx].Values)
                    {
                        if (_SUD.IsNew)
                        {
                            _SUD.IsNew = false;
                            _SUD.NewStar = 0;
                        }
                    }
                }
            }
        }

        SaveItem(true);
    }



}
/// <summary>
/// Per-stage record; a class despite its name, so an Items entry and lastStageInfo can share one
/// object and edits through either are seen by both.
/// </summary>
[System.Serializable]
public class Struct_UData_Stage
{
    public int Chapter;
    public int Stage;
    public int Star;
    public int NewStar;
    public int TryCount;
    public bool Clear;

    public bool IsNew;

    public Struct_UData_Stage(int _Chapter, int _Stage)
    {
        Chapter = _Chapter;
        Stage = _Stage;
        Star = 0;
        TryCount = 0;
        Clear = false;

        IsNew = false;
        NewStar = 0;
    }

    public void AddTry()
    {
        TryCount++;
    }

}
