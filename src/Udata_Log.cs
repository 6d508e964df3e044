/*
 * The play log: how runs of stages not yet cleared ended, and the team level each stage was first
 * cleared with (StageFixedLv, chapter to stage to level). SetResult is called when such a run is
 * won, lost or left; runs of stages cleared before are not logged. Like UData_Stage, the two parts
 * are kept as encrypted PlayerPrefs strings under two keys, saved after every result, and the
 * cloud save carries them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Udata_Log : MonoSave<Udata_Log>
{
    public Struct_Udata_Log Data;
    public Dictionary<int, Dictionary<int, int>> StageFixedLv = new Dictionary<int, Dictionary<int, int>>();

    string PKeyName2;

    public override void Init()
    {
        PKeyName2 = StringMaker.Append(PKeyName, "lv");
        Load();
    }

    public override void Save()
    {
        PlayerPrefs.SetString(PKeyName, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(Data), GetKey()));
        PlayerPrefs.SetString(PKeyName2, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(StageFixedLv), GetKey()));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing or unreadable part starts empty, each on its own.
    /// </summary>
    public override void Load()
    {
        try
        {
            Data = Serializer.Deserialize<Struct_Udata_Log>(EncryptionByPhrase.Decrypt(PlayerPrefs.GetString(PKeyName), GetKey()));
        }
        catch
        {
            Data = new Struct_Udata_Log();
        }

        try
        {
            StageFixedLv = Serializer.Deserialize<Dictionary<int, Dictionary<int, int>>>(EncryptionByPhrase.Decrypt(PlayerPrefs.GetString(PKeyName2), GetKey()));
        }
        catch
        {
            StageFixedLv = null;
        }
        if (StageFixedLv == null)
            StageFixedLv = new Dictionary<int, Dictionary<int, int>>();
    }

    /// <summary>
    /// _isFirst tells that the stage had not been cleared before this run. Heroes lost are those
    /// delivered less those alive at the end; a first clear fixes the run's team level for the
    /// stage.
    /// </summary>
    public void SetResult(StageResult _result, int _chapter, int _stage, int _relayUse, int _heroCount, int _aliveCount,
                          bool _isFirst, int _percent, int _star = 0)
    {
        if (!_isFirst)
            return;

        switch (_result)
        {
            case StageResult.Clear: Data.Clear++; break;
            case StageResult.Gameover: Data.Gameover++; break;
            case StageResult.Stop: Data.Stop++; break;
        }
        Data.RelayUse += _relayUse;
        Data.LostHero += _heroCount - _aliveCount;
        Data.Percent += _percent;
        Data.Star += _star;

        if (_result == StageResult.Clear)
        {
            if (!StageFixedLv.ContainsKey(_chapter))
                StageFixedLv.Add(_chapter, new Dictionary<int, int>());
            StageFixedLv[_chapter][_stage] = GameSetting.HeroTeamLevel;
        }

        Save();
    }
}
