/*
 * Holds the player's currencies, hearts, free-prison charge, timers, purchase flags and
 * booster-pack counts, and persists them as one encrypted PlayerPrefs string. Save flattens the
 * live properties into Struct_UData_Info, then serializes and encrypts it. Load reverses this, or
 * builds defaults on first run or when the stored string cannot be deserialized. The Heart and
 * FreePrison setters clamp their counts and restart the matching refill clock when a full count
 * drops, and the Checking*Time methods later turn elapsed UnbiasedTime into refills. Every
 * Gain/Spend method saves immediately, and UData_UnlimitedDG keeps endless-dungeon records and
 * pays floor rewards in strict order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flat serializable snapshot that Save writes and Load reads back; Heart and meatTime hold the
/// heart count and its refill clock.
/// </summary>
[System.Serializable]
public struct Struct_UData_Info
{
    public string UserId;
    public int gold;
    public int gem;
    public int Heart;
    public int freePrison;

    public System.DateTime meatTime;
    public System.DateTime freePrisonTime;
    public System.DateTime freeContiueTime;
    public System.DateTime LastJoinTime;

    public bool IsHeartSpend;
    public bool IsFacebook;
    public bool isHeartUnlimited;
    public bool isRemoveAds;
    public int GPNumber;

    public bool IsTwitter;
    public int Present_book;
    public int Present_doll;
    public int Present_ceramics;
    public int Present_4leaf;
    public System.DateTime FreeRewardTime;

    /// <summary>
    /// Positional constructor called by GetSaveStruct; _meat fills Heart and _meatTime fills
    /// meatTime, so the argument order here and in GetSaveStruct must match exactly.
    /// </summary>
    public Struct_UData_Info(string _UserId, int _gold, int _gem
                            , int _meat, int _freePrison
                            , System.DateTime _meatTime, System.DateTime _freePrisonTime, System.DateTime _freeContiueTime
                            , bool _IsHeartSpend, bool _IsFacebook,  bool _isHeartUnlimited, bool _isRemoveAds, int _GPNumber
                            , bool _IsTwitter, System.DateTime _LastJoinTime, int _Prisent_book, int _Prisent_doll, int _Prisent_ceramics, int _Prisent_4leaf, System.DateTime _freereward)
    {
        UserId = _UserId;
        gold = _gold;
        gem = _gem;
        Heart = _meat;
        meatTime = _meatTime;
        freePrison = _freePrison;
        freePrisonTime = _freePrisonTime;
        freeContiueTime = _freeContiueTime;
        IsHeartSpend = _IsHeartSpend;
        IsFacebook = _IsFacebook;
        IsTwitter = _IsTwitter;
        isHeartUnlimited = _isHeartUnlimited;
        isRemoveAds = _isRemoveAds;
        GPNumber = _GPNumber;
        LastJoinTime = _LastJoinTime;

        Present_book = _Prisent_book;
        Present_doll = _Prisent_doll;
        Present_ceramics = _Prisent_ceramics;
        Present_4leaf = _Prisent_4leaf;

        FreeRewardTime = _freereward;
    }
}

public class UData_Info : MonoSave<UData_Info>
{
    /// <summary>
    /// Static guard so CheckingDayBonusGem does its check at most once while the flag stays true;
    /// this class only ever sets it to true.
    /// </summary>
    public static bool isDayBonusChecking = false;
    /// <summary>
    /// Seconds per heart refill: 45 minutes, that is 2700 s.
    /// </summary>
    public const float HeartRecoverySec = 45 * 60;
    public const int maxHeart = 3;
    public const int maxLevel = 20;


    public const double retantionPush_1 = 1 * 24 * 60 * 60;
    public const double retantionPush_3 = 3 * 24 * 60 * 60;

    public const double dayBonusSecPush = 7 * 24 * 60 * 60;
    /// <summary>
    /// Gap of 164 hours (590400 s) required between two CheckingDayBonusGem checks before the gem
    /// bonus is paid.
    /// </summary>
    public const double dayBonusSec = 164 * 60 * 60;
    public const int dayBonusGemCount = 100;

    #region 유저데이터
    /// <summary>
    /// Currency and counter values live in SecrectInt wrappers and are reached through the
    /// properties below, which read and write their Value.
    /// </summary>
    SecrectInt _mGold;
    public string UserId;
    public int Gold { get { return _mGold.Value; } set { _mGold.Value = value; } }

    SecrectInt _mGem;
    public int Gem { get { return _mGem.Value; } set { _mGem.Value = value; } }



    SecrectInt _mHeart;
    /// <summary>
    /// Clamps to 0..maxHeart. When the stored count is full and a lower value arrives, HeartTime
    /// restarts at the current UnbiasedTime, so the refill countdown begins when a heart is first
    /// spent; a drop from an already non-full count leaves HeartTime alone.
    /// </summary>
    public int Heart
    {
        get { return _mHeart.Value; }
        set {
            if (value >= maxHeart)
            {
                _mHeart.Value = maxHeart;
            }
            else
            {
                if (_mHeart.Value >= maxHeart)
                {
                    HeartTime = UnbiasedTime.Instance.Now();
                }
                _mHeart.Value = value;
                if (_mHeart.Value < 0)
                    _mHeart.Value = 0;
            }
        }
    }
    /// <summary>
    /// Start of the current heart refill period; CheckingHeartTime moves it forward by whole
    /// periods as hearts are added.
    /// </summary>
    public DateTime HeartTime;


    SecrectInt _mFreePrison;
    /// <summary>
    /// Same pattern as Heart with a cap of 1: the charge is 0 or 1, and spending it from full
    /// restarts FreePrisonTime.
    /// </summary>
    public int FreePrison
    {
        get { return _mFreePrison.Value; }
        set
        {
            if (value >= 1)
            {
                _mFreePrison.Value = 1;
            }
            else
            {
                if (_mFreePrison.Value >= 1)
                {
                    FreePrisonTime = UnbiasedTime.Instance.Now();
                }
                _mFreePrison.Value = value;
                if (_mFreePrison.Value < 0)
                    _mFreePrison.Value = 0;
            }
        }
    }
    public DateTime FreePrisonTime;

    /// <summary>
    /// Free-continue cooldown end, compared against DateTime.Now rather than UnbiasedTime, unlike
    /// the other timers.
    /// </summary>
    public DateTime FreeContiueTime;
    public DateTime FreeRewardTime;
    public DateTime LastJoinTime;

    public bool IsHeartSpend;

    ///////// 구매에 따른 하트 무한, 광고 제거
    public bool isHeartUnlimited;
    public bool isRemoveAds;


    public bool isFacebook;
    public bool isTwitter;

    //부스터팩
    public int Present_book;
    public int Present_doll;
    public int Present_ceramics;
    public int Present_4leaf;

    public int GPNumber;


    #endregion
    public UData_Info()
    {

    }

    public override void Init()
    {
        Load();
    }
    /// <summary>
    /// Writes the whole snapshot under PKeyName and flushes PlayerPrefs at once, so each call is a
    /// disk write.
    /// </summary>
    public override void Save()
    {
        Struct_UData_Info _Save = GetSaveStruct();
        PlayerPrefs.SetString(PKeyName, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(_Save), GetKey()));
        PlayerPrefs.Save();
    }

    public Struct_UData_Info GetSaveStruct()
    {
        return new Struct_UData_Info(UserId, Gold, Gem
                    , Heart, FreePrison
                    , HeartTime, FreePrisonTime, FreeContiueTime, IsHeartSpend, isFacebook, isHeartUnlimited, isRemoveAds, GPNumber
                    , isTwitter, LastJoinTime

                    , Present_book, Present_doll, Present_ceramics, Present_4leaf,FreeRewardTime);
    }
    /// <summary>
    /// Order matters: Heart and FreePrison go through their setters, which may overwrite HeartTime
    /// or FreePrisonTime with the current time, so the stored times are assigned after them and
    /// take precedence.
    /// </summary>
    public void LoadStruct(Struct_UData_Info _class)
    {
        UserId = _class.UserId;
        Gold = _class.gold;
        Gem = _class.gem;
        Heart = _class.Heart;
        HeartTime = _class.meatTime;
        FreePrison = _class.freePrison;
        FreePrisonTime = _class.freePrisonTime;
        FreeContiueTime = _class.freeContiueTime;
        this.IsHeartSpend = _class.IsHeartSpend;
        isFacebook = _class.IsFacebook;
        isTwitter = _class.IsTwitter;
        isHeartUnlimited = _class.isHeartUnlimited;
        isRemoveAds = _class.isRemoveAds;
        GPNumber = _class.GPNumber;
        LastJoinTime = _class.LastJoinTime;

        Present_book = _class.Present_book;
        Present_doll = _class.Present_doll;
        Present_ceramics = _class.Present_ceramics;
        Present_4leaf = _class.Present_4leaf;

        FreeRewardTime = _class.FreeRewardTime;
    }


    /// <summary>
    /// Pays the day bonus when at least dayBonusSec has passed since LastJoinTime. LastJoinTime is
    /// refreshed and saved on every check, paid or not, so the bonus needs a long gap between
    /// checks: checks 100 h apart never pay, while a check 170 h after the previous one pays 100
    /// gems and shows the alert popup.
    /// </summary>
    public void CheckingDayBonusGem()
    {
        if (isDayBonusChecking) return;
        isDayBonusChecking = true;

        if (LastJoinTime.AddSeconds(dayBonusSec) > UnbiasedTime.Instance.Now())
        {
            LastJoinTime = UnbiasedTime.Instance.Now();
            Save();
            return;
        }

        LastJoinTime = UnbiasedTime.Instance.Now();
        Save();

        // LastJoinTime is already saved above; GainGem saves again with the new balance.
        GainGem(dayBonusGemCount, GemLogType.Gain_DayBonus);

        MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(LoadTextData.Get_UI(106), StringMaker.Append(LoadTextData.Get_UI(34), " : ", dayBonusGemCount.ToString()), 42);

    }

    /// <summary>
    /// No stored string gives a fresh player with full hearts, a free-prison charge and all timers
    /// at now; a string that fails to deserialize gives the zeroed values in the catch; otherwise
    /// LoadStruct applies the snapshot. The final UserId check covers a snapshot that carried no
    /// id.
    /// </summary>
    public override void Load()
    {
        string _loadUD = PlayerPrefs.GetString(PKeyName);
      
        if (_loadUD == string.Empty || string.IsNullOrEmpty(_loadUD))
        {
            UserId = UserNameMaker.GetRandomString();
            Heart = maxHeart;
            HeartTime = UnbiasedTime.Instance.Now();
            FreePrison = 1;
            FreePrisonTime = UnbiasedTime.Instance.Now();
            FreeContiueTime = DateTime.Now;
            IsHeartSpend = false;

            isFacebook = false;
            isTwitter = false;

            isHeartUnlimited = false;
            isRemoveAds = false;
            GPNumber = 0;
            LastJoinTime = UnbiasedTime.Instance.Now();

            Present_book = 0;
            Present_doll = 0;
            Present_ceramics = 0;
            Present_4leaf = 0;

            FreeRewardTime = UnbiasedTime.Instance.Now();

            // The fresh defaults are saved at once, so the next launch takes the decrypt path.
            Save();
            return;
        }

        _loadUD = EncryptionByPhrase.Decrypt(_loadUD, GetKey());
        try
        {
            Struct_UData_Info _Load = Serializer.Deserialize<Struct_UData_Info>(_loadUD);
            LoadStruct(_Load);
        }
        catch
        {
            // Fallback values: hearts and the free-prison charge start empty with refill clocks at
            // now, and nothing is saved here, so the stored string stays as it was until the next
            // Save.
            UserId = UserNameMaker.GetRandomString();
            Gold = 0;
            Gem = 0;
            Heart = 0;
            FreePrison = 0;
            HeartTime = UnbiasedTime.Instance.Now();
            FreePrisonTime = UnbiasedTime.Instance.Now();
            FreeContiueTime = DateTime.Now;

            IsHeartSpend = false;

            isFacebook = true;
            isTwitter = true;

            isHeartUnlimited = false;
            isRemoveAds = false;
            GPNumber = 0;
            LastJoinTime = UnbiasedTime.Instance.Now();

            Present_book = 0;
            Present_doll = 0;
            Present_ceramics = 0;
            Present_4leaf = 0;
            FreeRewardTime = UnbiasedTime.Instance.Now();
        }
        
        if(UserId == string.Empty || UserId == null || UserId.Length < 1 || string.IsNullOrEmpty(UserId))
        {
            UserId = UserNameMaker.GetRandomString();
            Save();
        }
    }

    /// <summary>
    /// Generates and saves a random id when none is set before returning it.
    /// </summary>
    public string GetUserId()
    {
        if (string.IsNullOrEmpty(UserId))
        {
            UserId = UserNameMaker.GetRandomString();
            Save();
        }

        return UserId;
    }

    /// <summary>
    /// Appends a fixed domain suffix to the user id; the call may create and save an id through
    /// GetUserId.
    /// </summary>
    public string GetUserEmail()
    {
        return StringMaker.Append(GetUserId(), "@players.example");
    }

    #region 유저 정보수정
    #region 무제한 하트/ 광고 제거/ Facebook Like/ Twitter Share/
    public void SetOnHeartUnlimited()
    {
        isHeartUnlimited = true;
        Save();
    }
    public void SetOnRemoveAds()
    {
        isRemoveAds = true;
        Save();
    }
    public void SetOnFacebook()
    {
        isFacebook = true;
        Save();
    }
    public void SetOnTwitter()
    {
        isTwitter = true;
        Save();
    }

    /// <summary>
    /// Records the claim time under the GPNTime key, which IsPossibleBoostPack reads, then adds one
    /// GP and saves.
    /// </summary>
    public void SetAddGPNumber()
    {
        PlayerPrefs.SetString("GPNTime", DateTime.Now.ToString());
        AddGPNumber();
    }
    public void AddGPNumber()
    {
        GPNumber++;
        Save();
    }
    /// <summary>
    /// Returns false with no change when no GP remains; otherwise removes one and saves.
    /// </summary>
    public bool SpendGPNumber()
    {
        if (GPNumber <= 0)
            return false;

        GPNumber--;
        Save();
        return true;
    }

    public bool IsHeartUnlimited()
    {
        return isHeartUnlimited;
    }
    public bool IsRemoveAds()
    {
        return isRemoveAds;
    }
    public bool IsFacebookLike()
    {
        return isFacebook;
    }
    public bool IsTwitterShare()
    {
        return isTwitter;
    }
    /// <summary>
    /// Compares only the day and month of the stored DateTime.Now string with the current day and
    /// month; a match means the pack was already taken today, so it returns false. No stored string
    /// allows it.
    /// </summary>
    public bool IsPossibleBoostPack()
    {
        string _lastDate = PlayerPrefs.GetString("GPNTime");

        if (_lastDate == string.Empty) return true;
        DateTime _loadTime = DateTime.Parse(_lastDate);

        if (_loadTime.Day == DateTime.Now.Day)
            if (_loadTime.Month == DateTime.Now.Month) return false;

        return true;
    }
    #endregion


    /// <summary>
    /// Saves only when the flag actually changes.
    /// </summary>
    public void SetHeartSpend(bool _s)
    {
        if (IsHeartSpend != _s)
        {
            IsHeartSpend = _s;
            Save();
        }
    }
    /// <summary>
    /// Spends one heart for the pending flag set through SetHeartSpend by GameOverStage; with
    /// unlimited hearts it returns before touching the flag, so the flag stays set.
    /// </summary>
    public void CheckingHeartSpend()
    {
        if (IsHeartUnlimited())
            return;

        if (IsHeartSpend)
        {
            IsHeartSpend = false;
            SpendHeart(1);
        }

    }
    /// <summary>
    /// Seconds until the next heart, or -1 when full. It can be negative when a refill is due but
    /// CheckingHeartTime has not run yet: 3000 s since HeartTime gives 2700 - 3000 = -300.
    /// </summary>
    public int GetHeartRemainingSec()
    {
        if (Heart >= maxHeart)
            return -1;
        else
        {
            TimeSpan _time = UnbiasedTime.Instance.Now() - HeartTime;
            return (int)(HeartRecoverySec - (_time.TotalSeconds));
        }
    }
    /// <summary>
    /// Turns elapsed time into whole refills and keeps the leftover. With 0 hearts and 3000 s
    /// elapsed, _num = 1, Heart becomes 1 and HeartTime is set to now minus 300 s, so the next
    /// heart comes 2400 s later. With 1 heart and 6000 s elapsed, _num = 2 fills to 3, and the
    /// clock waits for the setter to restart it on the next spend.
    /// </summary>
    public void CheckingHeartTime()
    {
        if (Heart >= maxHeart) return;

        TimeSpan _time = UnbiasedTime.Instance.Now() - HeartTime;
        int _num = (int)(_time.TotalSeconds / HeartRecoverySec);

        if (_num > 0)
        {
            GainHeart(_num);

            if (Heart < maxHeart)
            {
                HeartTime = UnbiasedTime.Instance.Now().AddSeconds(-(_time.TotalSeconds - (HeartRecoverySec * _num)));
                Save();
            }
        }

        // A HeartTime in the future, as after the clock moving back, is pulled back to now, so the
        // remaining time is at most HeartRecoverySec.
        if (HeartTime > UnbiasedTime.Instance.Now())
        {
            HeartTime = UnbiasedTime.Instance.Now();
            Save();
        }
    }
    /// <summary>
    /// True once the cooldown has passed; UseContinuTime sets it 12 hours ahead.
    /// </summary>
    public bool CheckingFreeContinue()
    {
        if (FreeContiueTime <= DateTime.Now)
            return true;
        else
            return false;
    }
    public void UseContinuTime()
    {
        FreeContiueTime = DateTime.Now.AddSeconds(12 * 60 * 60);
        Save();
    }

    public bool CheckingFreeReward()
    {
        if (FreeRewardTime <= UnbiasedTime.Instance.Now())
            return true;
        else
            return false;
    }
    public void UseFreeRewardTime()
    {
        FreeRewardTime = UnbiasedTime.Instance.Now().AddSeconds(3 * 60 * 60);
        Save();
    }

    /// <summary>
    /// Seconds until the free reward, negative once it is available. If FreeRewardTime lies more
    /// than 3 hours ahead, it is reset to exactly 3 hours from now and saved.
    /// </summary>
    public int GetFreeRewardRemainingSec()
    {
        TimeSpan _time = FreeRewardTime - UnbiasedTime.Instance.Now();

        int _num = (int)_time.TotalSeconds;
        if((3 * 60 * 60) < _num)
        {
            FreeRewardTime = UnbiasedTime.Instance.Now().AddSeconds(3 * 60 * 60);
            Save();
            _num = 3 * 60 * 60;
        }
        return _num;
    }

    /// <summary>
    /// Free-prison refill uses a fixed 3000 s period; returns -1 while the charge is held, and can
    /// be negative like GetHeartRemainingSec.
    /// </summary>
    public int GetFreePrisonSec()
    {
        if (FreePrison >= 1)
            return -1;
        else
        {
            TimeSpan _time = UnbiasedTime.Instance.Now() - FreePrisonTime;
            return (int)(3000 - (_time.TotalSeconds));
        }
    }
    /// <summary>
    /// Same leftover-carrying logic as CheckingHeartTime with a 3000 s period. GainFreePrison goes
    /// through the setter that caps at 1, so any _num above 0 fills the charge and skips the
    /// leftover step.
    /// </summary>
    public void CheckingFreePrisonTime()
    {
        if (FreePrison >= 1) return;

        TimeSpan _time = UnbiasedTime.Instance.Now() - FreePrisonTime;
        int _num = (int)(_time.TotalSeconds / 3000);

        if (_num > 0)
        {
            GainFreePrison(_num);

            if (FreePrison < 1)
            {
                FreePrisonTime = UnbiasedTime.Instance.Now().AddSeconds(-(_time.TotalSeconds - (3000 * _num)));
                Save();
            }
        }

        if (FreePrisonTime > UnbiasedTime.Instance.Now())
        {
            FreePrisonTime = UnbiasedTime.Instance.Now();
            Save();
        }
    }

    /// <summary>
    /// 현재 스테이지에 따른 팀레벨
    /// </summary>
    public int GetTeamLevel(int _star = -1)
    {
        // The star total defaults to UData_Stage.GetAllStar, which leaves out unacknowledged
        // stars. The level is the first i from 1 to maxLevel whose threshold exceeds the total: 30
        // stars pass 10 and 27 but not 42, giving level 3; 0 stars give level 1.
        int _allStar = _star < 0 ? MonoSave<UData_Stage>.main.GetAllStar() : _star;
        int _level = maxLevel;

        for (int i = 1; i <= maxLevel; i++)
        {
            if (_allStar < GetLevelExp(i))
            {
                _level = i;
                break;
            }
        }

        return _level;
    }
    /// <summary>
    /// Star thresholds per level, rising with level; any level outside 0..20 returns int.MaxValue.
    /// </summary>
    public int GetLevelExp(int _lv)
    {
        switch (_lv)
        {
            case 0: return 0;
            case 1:  return 10;
            case 2:  return 27;
            case 3:  return 42;
            case 4:  return 57;
            case 5:  return 75;
            case 6:  return 93;
            case 7:  return 111;
            case 8:  return 132;
            case 9:  return 153;
            case 10:  return 174;
            case 11:  return 195;
            case 12:  return 219;
            case 13:  return 243;
            case 14:  return 270;
            case 15:  return 297;
            case 16:  return 327;
            case 17:  return 360;
            case 18:  return 393;
            case 19:  return 423;
            case 20: return 453;
        }

        return int.MaxValue;
    }

    /// <summary>
    /// Deck size grows by one per team level, from 3 at level 1 to 7 at level 5; every other level,
    /// including 0 and anything above 5, gets 8.
    /// </summary>
    public int GetMaxBattleDeck(int lv = -1)
    {
        if (lv == -1) lv = GetTeamLevel();
        switch (lv)
        {
            case 1:return 3;
            case 2:return 4;
            case 3:return 5;
            case 4:return 6;
            case 5:return 7;
            default: return 8;
        }
    }


    #region 재화, 하트 획득

    /// <summary>
    /// Adds gems, refreshes the top bar only outside gameplay, logs the gain through FB_Manager and
    /// saves; zero is ignored, so no empty log entry is made.
    /// </summary>
    public void GainGem(int _p, GemLogType _type)
    {
        if (_p == 0) return;

        Gem += _p;
        if (!GameSetting.isGaming) MonoSingleton<LUI_TopInfo>.instance.Refresh_Gem();
        FB_Manager.instance.SetGemLog(_type, _p);
        Save();
    }
    /// <summary>
    /// Unlike GainGem, zero is not skipped and nothing is logged.
    /// </summary>
    public void GainGold(int _p)
    {
        Gold += _p;
        if (!GameSetting.isGaming) MonoSingleton<LUI_TopInfo>.instance.Refresh_Gold();
        Save();
    }
    public void GainHeart(int _p)
    {
        Heart += _p;
        if (Heart > maxHeart) Heart = maxHeart;
        Save();
    }

    public void GainFreePrison(int _p)
    {
        FreePrison += _p;
        Save();
    }

    /// <summary>
    /// Play is allowed with at least one heart or with unlimited hearts.
    /// </summary>
    public bool CheckingPlayGamePossible()
    {
        if (Heart > 0 || IsHeartUnlimited())
            return true;

        return false;
    }

    /// <summary>
    /// Deducts only when the balance covers the cost, otherwise returns false with no change. A
    /// successful spend plays a sound and refreshes the top bar outside gameplay. It then logs
    /// through FB_Manager with a negative amount, sends a wGem event with type, cost and remaining
    /// balance to Unity Analytics and Firebase, and saves.
    /// </summary>
    public bool SpendGem(int _p, GemLogType _type)
    {
        if (Gem >= _p)
        {
            Gem -= _p;
            SoundManager.instance.PlayOneShot(77);
            if (!GameSetting.isGaming) MonoSingleton<LUI_TopInfo>.instance.Refresh_Gem();
            FB_Manager.instance.SetGemLog(_type, -_p);

            UnityEngine.Analytics.Analytics.CustomEvent("wGem", new Dictionary<string, object> { { "Type", _type.ToString() }, { "Gem", _p }, { "Now", Gem } });
            Firebase.Analytics.FirebaseAnalytics.LogEvent("wGem", new Firebase.Analytics.Parameter("Type", _type.ToString()), new Firebase.Analytics.Parameter("Gem", _p), new Firebase.Analytics.Parameter("Now", Gem));

            Save();

            return true;
        }
        return false;
    }

    public bool SpendGold(int _p)
    {
        if (Gold >= _p)
        {
            Gold -= _p;
            SoundManager.instance.PlayOneShot(77);
            if (!GameSetting.isGaming) MonoSingleton<LUI_TopInfo>.instance.Refresh_Gold();
            Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Goes through the Heart setter, so spending from a full count starts the refill clock at now.
    /// </summary>
    public bool SpendHeart(int _p)
    {
        if (Heart >= _p)
        {
            Heart -= _p;

            Save();
            return true;
        }
        return false;
    }
    public bool SpendFreePrison(int _p)
    {
        if (FreePrison >= _p)
        {
            FreePrison -= _p;

            Save();
            return true;
        }
        return false;
    }
    #endregion
    #endregion
}

/// <summary>
/// Endless-dungeon record stored by UData_Stage under its second key. PastReward 0 means not yet
/// checked, -1 means checked with nothing pending, and a positive value is a reached reward index
/// above RewardIdx. Methods save through MonoSave&lt;UData_Stage&gt;.main.SaveUDG, which serializes
/// that instance's UnDG field, so changes are stored only when made on that field rather than a
/// copy of the struct.
/// </summary>
[System.Serializable]
public struct UData_UnlimitedDG
{
    public int BestScore;
    public const int Interver = 5;
    public int BestFloor;
    public int LastFloor;
    public int RewardIdx;

    public const int Jumping = 10;
    public const int Jumping2 = 30;

    public int PastReward;

    public UData_UnlimitedDG(int _bScore, int _bFloor, int _lFloor, int _RewardIdx, int _PastReward)
    {
        BestScore = _bScore;
        BestFloor = _bFloor;
        LastFloor = _lFloor;
        RewardIdx = _RewardIdx;
        PastReward = _PastReward;
    }

    /// <summary>
    /// Runs once per record while PastReward is 0. It scans RewardFloor_Past from the end for the
    /// highest entry whose Floor is at most BestFloor; if none is reached, _nowPast stays 0. With
    /// floors 10, 20, 30 and BestFloor 25 the result is 1, stored if above RewardIdx, else -1.
    /// </summary>
    public void CheckingNewReward()
    {
        if (PastReward != 0) return;

        int _count = MonoSingleton<Unlimited_Reward>.instance.RewardFloor_Past.Length;
        int _nowPast = 0;

        for (int i = _count - 1; i >= 0; --i)
        {
            if (BestFloor >= MonoSingleton<Unlimited_Reward>.instance.RewardFloor_Past[i].Floor)
            {
                _nowPast = i;
                break;
            }
        }

        if (_nowPast > RewardIdx) PastReward = _nowPast;
        else PastReward = -1;

        MonoSave<UData_Stage>.main.SaveUDG(true);
    }

    /// <summary>
    /// Returns true only for a new best score; BestFloor only moves upward, LastFloor always takes
    /// the given floor, then the record is saved.
    /// </summary>
    public bool SetClear(int _score, int _floor)
    {
        bool _isbest = false;

        if (_score > BestScore)
        {
            _isbest = true;
            BestScore = _score;
        }

        if (_floor > BestFloor) BestFloor = _floor;

        LastFloor = _floor;

        MonoSave<UData_Stage>.main.SaveUDG(true);

        return _isbest;
    }

    /// <summary>
    /// True when the floor is below 85% of LastFloor and more than Jumping (10) floors below it.
    /// With LastFloor 100 that means floor 84 or lower; with LastFloor 40 the gap rule decides,
    /// giving floor 29 or lower.
    /// </summary>
    public bool CheckingJumping(int _floor)
    {
        if(_floor < LastFloor * 0.85f)
        {
            if (_floor + Jumping >= LastFloor)
                return false;
            else
                return true;
        }

        return false;
    }
    /// <summary>
    /// Same test at 80% with a 30-floor gap: with LastFloor 100, floor 69 or lower.
    /// </summary>
    public bool CheckingJumping2(int _floor)
    {
        if (_floor < LastFloor * 0.8f)
        {
            if (_floor + Jumping2 >= LastFloor)
                return false;
            else
                return true;
        }

        return false;
    }

    /// <summary>
    /// PastReward -1 makes CheckingNewReward skip, so a new record shows no pending reward.
    /// </summary>
    public static UData_UnlimitedDG Zero()
    {
        return new UData_UnlimitedDG(0, 0, 0, 0, -1);
    }

    /// <summary>
    /// Rewards are claimed strictly in order: only index RewardIdx is claimable, and only once
    /// BestFloor reaches its floor.
    /// </summary>
    public bool CheckingReward(UDG_RewardType _type, int _idx)
    {
        if (_idx != RewardIdx)
            return false;

        if (BestFloor < _type.Floor)
            return false;

        return true;
    }

    /// <summary>
    /// Pays Gem or Gold through UData_Info, which saves the currency itself; other reward types pay
    /// nothing here but still advance RewardIdx, so each index is claimed once.
    /// </summary>
    public bool GetReward(UDG_RewardType _type, int _idx)
    {
        if (!CheckingReward(_type, _idx))
            return false;

        switch (_type.type)
        {
            case RewardType.Gem:
                MonoSave<UData_Info>.main.GainGem(_type.Value, GemLogType.Unlimited_Reward);
                break;
            case RewardType.Gold:
                MonoSave<UData_Info>.main.GainGold(_type.Value);
                break;
        }

        RewardIdx++;
        MonoSave<UData_Stage>.main.SaveUDG(true);
        return true;
    }
}
