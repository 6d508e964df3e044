/*
 * Keeps the player's hero roster and each hero index's hat skin records in two PlayerPrefs
 * entries. Each entry is BinaryFormatter-serialized to Base64 and then encrypted with a shared
 * key. UData_Hero_Item holds one hero's stats, and many of its methods reach back through the
 * MonoSave<UData_Hero>.main singleton to read skin records or save. Closeness raises a hero's CP
 * and exp bonuses, and levelling up rewrites the stored stat ratio from a target CP. Init must run
 * before Load or Save because it builds the second key name. HeroItemInfo tracks one skin's level
 * and gold purchases, and SecrectInt stores an int encrypted with an offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UData_Hero : MonoSave<UData_Hero>
{
    public const int MaxHeroLv = 40;                //최대 영웅 레벨
    public const int MaxHaveHero = 120;             //최대 보유 가능 수량
    /// <summary>
    /// Cap applied to the ratio given to AddHero; with vUnit 10000, 99999 is a stat ratio of
    /// 9.9999.
    /// </summary>
    public const int MaxIntRatio = 99999;           //최대 값 증가 수치
    public const int MaxCloseness = 100;            //최대 친밀도
    /// <summary>
    /// Value is fixed point: a stored Value of 10000 becomes a ratio of 1.0 in GetStateOrgRatio.
    /// </summary>
    public const float vUnit = 10000f;              //값 증가 단위

    [HideInInspector]
    public List<UData_Hero_Item> Items = new List<UData_Hero_Item>();   //정보가 저장될 변수

    [HideInInspector]
    public Dictionary<int, List<HeroItemInfo>> Skin_Hat = new Dictionary<int, List<HeroItemInfo>>();   //정보가 저장될 변수

    /// <summary>
    /// Built in Init by appending a suffix to PKeyName, so skin data lives in its own PlayerPrefs
    /// entry beside the hero list.
    /// </summary>
    private string PKeyName2;

    /// <summary>
    /// The null check lets the loops that bound on GetCount run on a null list; some other methods
    /// read Items.Count directly.
    /// </summary>
    public int GetCount() 
    {
        if (Items == null)
            return 0;
        return Items.Count;
    }

    /// <summary>
    /// PKeyName2 must be set before Load, which reads it. After loading, any item whose grade is
    /// still None is converted by CheckingNewHero, and everything is saved once if at least one
    /// item changed.
    /// </summary>
    public override void Init()     // 세이브 정보에 대한 초기화
    {
        PKeyName2 = StringMaker.Append(PKeyName, "qwe");
        Load();
        int _count = Items.Count;
        bool isSave = false;
        for (int i = 0; i < _count; i++) 
        {
            if (Items[i].CheckingNewHero()) 
            {
                isSave = true;
            }
        }
        if (isSave) 
        {
            Save();
        }
    }

    /// <summary>
    /// Writes both entries and then flushes PlayerPrefs once, which is why both calls pass isOnly
    /// as false.
    /// </summary>
    public override void Save()     // 전체를 저장
    {
        SaveItem();
        SaveSkin();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Serializes to Base64, then encrypts with the shared key. isOnly flushes to disk right away
    /// for callers that change only the hero list.
    /// </summary>
    public void SaveItem(bool isOnly = false) // 영웅 정보만 저장
    {
        PlayerPrefs.SetString(PKeyName, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(Items), MonoSave<UData_Hero>.GetKey()));

        if (isOnly) PlayerPrefs.Save();
    }

    public void SaveSkin(bool isOnly = false) // 영웅 정보중 스킨 정보만 저장
    {
        PlayerPrefs.SetString(PKeyName2, EncryptionByPhrase.Encrypt(Serializer.ObjectToStringSerialize(Skin_Hat), MonoSave<UData_Hero>.GetKey()));

        if (isOnly) PlayerPrefs.Save();
    }

    /// <summary>
    /// An empty hero entry means there is no save yet. Three Normal heroes are then seeded at ratio
    /// 10000 (1.0) and placed in the battle deck. AddHero and SetBattleDeck each already write, and
    /// SaveItem(true) writes once more.
    /// </summary>
    public override void Load()
    {
        string loadData = PlayerPrefs.GetString(PKeyName, string.Empty);       // 먼저 데이터를 불러와서
        if (loadData == string.Empty)
        {
            AddHero(0, 10000, NewHeroGrade.Normal).SetBattleDeck(true);
            AddHero(1, 10000, NewHeroGrade.Normal).SetBattleDeck(true);
            AddHero(2, 10000, NewHeroGrade.Normal).SetBattleDeck(true);
            SaveItem(true);
        }
        else
        {
            // The text is decrypted before deserializing. Only the deserialization is inside the
            // try, and any exception there yields an empty roster.
            loadData = EncryptionByPhrase.Decrypt(loadData, MonoSave<UData_Hero>.GetKey());
            try
            {
                Items = Serializer.Deserialize<List<UData_Hero_Item>>(loadData);  //Serializer를 사용해 받아온 데이터를 가장 최신 버전 UData 형태로 변환해준다.  
            }
            catch (Exception e)
            {
                Items = new List<UData_Hero_Item>();
            }
        }
        {
            // The skin entry is read on its own, so missing or unreadable skin data gives an empty
            // dictionary without touching Items.
            string loadData2 = PlayerPrefs.GetString(PKeyName2, string.Empty);       // 먼저 데이터를 불러와서
            if (loadData2 == string.Empty)
            {
                Skin_Hat = new Dictionary<int, List<HeroItemInfo>>();
            }
            else
            {
                loadData2 = EncryptionByPhrase.Decrypt(loadData2, MonoSave<UData_Hero>.GetKey());
                try
                {
                    Skin_Hat = Serializer.Deserialize<Dictionary<int, List<HeroItemInfo>>>(loadData2);  //Serializer를 사용해 받아온 데이터를 가장 최신 버전 UData 형태로 변환해준다.  
                }
                catch (Exception e)
                {
                    Skin_Hat = new Dictionary<int, List<HeroItemInfo>>();
                }
            }
        }
    }

    /// <summary>
    /// The ratio is clamped only from above, for example 150000 becomes 99999. The hero list is
    /// saved immediately, and the new item is returned so callers can chain calls on it, as Load
    /// does with SetBattleDeck.
    /// </summary>
    public UData_Hero_Item AddHero(int _heroIdx, int _ratio, NewHeroGrade _grade, SpecialOption _option = SpecialOption.None) 
    {
        if (_ratio > MaxIntRatio)
            _ratio = MaxIntRatio;

        Items.Add(new UData_Hero_Item(_heroIdx, _ratio, _grade, _option));
        SaveItem(true);
        return Items[Items.Count - 1];
    }

    /// <summary>
    /// Matches by Compare's field equality, not by reference. Only the first match is removed, and
    /// everything is saved even when nothing matched.
    /// </summary>
    public void RemoveHero(UData_Hero_Item _Item) 
    {
        for (int i = 0; i < Items.Count; i++) 
        {
            if (Items[i].Compare(_Item))
            {
                Items.RemoveAt(i);
                break;
            }
        }
        Save();
    }

    /// <summary>
    /// isNew is NonSerialized, so after a load it is false for every hero; only heroes flagged
    /// during this session count.
    /// </summary>
    public bool IsNewHeroChecking() 
    {
        for (int i = 0; i < GetCount(); i++) 
        {
            if (Items[i].isNew) 
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Nothing is saved here; isNew is not persisted anyway.
    /// </summary>
    public void SetNewToOld() 
    {
        for (int i = 0; i < GetCount(); i++)
        {
            Items[i].isNew = false;
        }
    }

    public int GetNowBattleDeckCount() 
    {
        int ret = 0;
        for (int i = 0; i < GetCount(); i++) 
        {
            if (Items[i].IsBattleDeck()) 
            {
                ret++;
            }
        }
        return ret;
    }

    /// <summary>
    /// Uses GetCp, so the sum includes closeness and hat bonuses of deck heroes only.
    /// </summary>
    public int GetBattelDeckSumCP()
    {
        int ret = 0;
        for (int i = 0; i < GetCount(); i++)
        {
            if (Items[i].IsBattleDeck())
            {
                ret += Items[i].GetCp();
            }
        }
        return ret;
    }

    public float GetSumCloseness()
    {
        float ret = 0;
        for (int i = 0; i < Items.Count; i++)
        {
            ret += Items[i].closeness;
        }
        return ret;
    }

    /// <summary>
    /// Team-wide cap on total closeness: team level 3 allows 300.
    /// </summary>
    public float NowMaxCloseness() 
    {
        return (MonoSave<UData_Info>.main.GetTeamLevel() * 100f);
    }

    /// <summary>
    /// Each deck hero gains (minutes × 0.12) + 0.35, capped at 1.2 and at MaxCloseness: 300 seconds
    /// gives 0.95, and 600 seconds gives 1.55, clamped to 1.2. If the roster total then exceeds
    /// NowMaxCloseness, the excess is split equally among non-deck heroes with positive closeness,
    /// each floored at 0. For example, a total of 320 against a cap of 300 with four such heroes
    /// takes 5 from each. Nothing is saved here.
    /// </summary>
    public void SetCloseness(float _time) 
    {
        float _v = (_time / 60f) * 0.12f;
        _v += 0.35f;
        if (_v > 1.2f) _v = 1.2f;

        float sum = 0;
        int _none = 0;
        for (int i = 0; i < Items.Count; i++) 
        {

            if (Items[i].IsBattleDeck())
            {
                Items[i].closeness += _v;
                if (Items[i].closeness > MaxCloseness) Items[i].closeness = MaxCloseness;
            }
            else 
            {
                if (Items[i].closeness > 0)
                {
                    _none++;
                }
            }
            sum += Items[i].closeness;
        }

        float _limit = sum - NowMaxCloseness();
        if (_limit > 0) 
        {
            _limit = (_limit / _none);
            for (int i = 0; i < Items.Count; i++)
            {
                if (!Items[i].IsBattleDeck() && Items[i].closeness > 0)
                {
                    Items[i].closeness -= _limit;
                    if (Items[i].closeness < 0) Items[i].closeness = 0;
                }
            }
        }
    }

    /// <summary>
    /// _type is not used. A null dictionary is recreated, and null is returned when the hero index
    /// has no list or no record with that item index.
    /// </summary>
    public HeroItemInfo GetHeroSkin(HeroItemType _type, int _HeroIdx, int _itemIdx)
    {
        if (Skin_Hat == null) 
        {
            Skin_Hat = new Dictionary<int, List<HeroItemInfo>>();
        }
        if (!Skin_Hat.ContainsKey(_HeroIdx)) 
        {
            return null;
        }
        for (int i = 0; i < Skin_Hat[_HeroIdx].Count; i++)
        {
            if (Skin_Hat[_HeroIdx][i].Idx == _itemIdx) 
            {
                return Skin_Hat[_HeroIdx][i];
            }
        }
        return null;
    }

    /// <summary>
    /// A skin already owned gains a level and its new level is returned, so a second copy returns
    /// 1. A new skin starts at Level 0 with Count 1 if bought with gold, or 0 otherwise, and
    /// returns 0. The skin entry is saved immediately.
    /// </summary>
    public int AddHeroSkin(HeroItemType _type, int _HeroIdx, int _itemIdx, bool _isGold) 
    {
        int ret = 0;
        if (Skin_Hat == null)
        {
            Skin_Hat = new Dictionary<int, List<HeroItemInfo>>();
        }
        if (!Skin_Hat.ContainsKey(_HeroIdx))
        {
            Skin_Hat.Add(_HeroIdx, new List<HeroItemInfo>());
        }
        bool isAdd = false;
        for (int i = 0; i < Skin_Hat[_HeroIdx].Count; i++)
        {
            if (Skin_Hat[_HeroIdx][i].Idx == _itemIdx)
            {
                Skin_Hat[_HeroIdx][i].AddLevel(_isGold);
                ret = Skin_Hat[_HeroIdx][i].Level;
                isAdd = true;
                break;
            }
        }

        if (!isAdd) 
        {
            if (_isGold)
            {
                Skin_Hat[_HeroIdx].Add(new HeroItemInfo(_itemIdx, 1));
            }
            else 
            {
                Skin_Hat[_HeroIdx].Add(new HeroItemInfo(_itemIdx));
            }
            ret = 0;
        }

        SaveSkin(true);
        return ret;
    }

    /// <summary>
    /// Sums Count, the gold purchases, across every skin of that hero index.
    /// </summary>
    public int GetTotalSkinPick(HeroItemType _type, int _HeroIdx)
    {
        int ret = 0;
        if (Skin_Hat != null)
        {
            if (Skin_Hat.ContainsKey(_HeroIdx))
            {
                for(int i = 0; i < Skin_Hat[_HeroIdx].Count; i++)
                {
                    ret += Skin_Hat[_HeroIdx][i].Count;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Price is 10 plus 50 per gold purchase, capped at 900: 3 purchases cost 160, and from 18
    /// purchases on the cost stays at 900.
    /// </summary>
    public int GetSkinBuyGold(HeroItemType _type, int _HeroIdx) 
    {
        int _count = GetTotalSkinPick(_type, _HeroIdx);

        int ret = _count * 50 + 10;
        if (ret > 900) ret = 900;

        return ret;
    }
}

/// <summary>
/// Per-skin record: Level counts repeat acquisitions and Count counts gold purchases; the
/// constructor always starts Level at 0.
/// </summary>
[Serializable]
public class HeroItemInfo 
{
    public int Idx = 0;
    public int Level = 0;
    public int Count = 0;

    public HeroItemInfo(int _idx, int _goldCount = 0) 
    {
        Idx = _idx;
        Level = 0;
        Count = _goldCount;
    }

    public void AddLevel(bool _isGoldAdd) 
    {
        Level++;
        if (_isGoldAdd)
            Count++;
    }

    /// <summary>
    /// Level 0 shows no suffix, and level 2 shows "+ 2".
    /// </summary>
    public string GetStringLevel()
    {
        if (Level <= 0)
            return string.Empty;
        return StringMaker.Append("+ ", Level.ToString());
    }

    /// <summary>
    /// Priced from this skin's own Count plus one: Count 0 costs 60, and from Count 17 on the cost
    /// reaches the 900 cap.
    /// </summary>
    public int GetBuyGold() 
    {
        int ret = (Count + 1) * 50 + 10;
        if (ret > 900) ret = 900;

        return ret;
    }
}

/// <summary>
/// BinaryFormatter writes every field, private ones included, except those marked NonSerialized, so
/// field names and types are part of the saved format.
/// </summary>
[Serializable]
public class UData_Hero_Item              // 실제 저장할 정보가 들어갈 변수
{
    /********** PlayerPrefs에 저장되는 변수 시작 **********/
    private int Idx;                  // 영웅 인덱스 값          -1 
    /// <summary>
    /// Fixed-point stat ratio: 10000 means 1.0; it is rewritten on each level-up.
    /// </summary>
    private int Value;                // 증가 수치 기본 곱연산 10000                  0
    private bool isBattleDeck;        // 장착여부                               false
    private SpecialOption SpecialState;      // 전용 스텟                         0
    /// <summary>
    /// Part of the identity Compare checks, along with index, Value, deck flag and special option.
    /// </summary>
    public DateTime gainTime;
    public NewHeroGrade grade;    
    public int level;
    public float closeness;           // 친밀             0
    public int exp;                   // 경험치           0
    public CharType cType;            // 캐릭터 성격      0
    public int Skin_Hat;                  // 의상 1 0 
    /********* PlayerPrefs에 저장되는 변수 끝 *************/

    [NonSerialized]
    public HInfo tempHInfo;
    [NonSerialized]
    public bool isNew = false;      //확률에 따른 랜덤 영웅 뽑기에 대해서만 출력
    /// <summary>
    /// Cache filled lazily by GetHCustomizeItems.
    /// </summary>
    [NonSerialized]
    public HCustomizeItems tempHCustomItem;

    /// <summary>
    /// Level is derived from CP through SetLevel, so the hero base data for _idx must already be
    /// loaded. The character type is rolled at random.
    /// </summary>
    public UData_Hero_Item(int _idx, int _value, NewHeroGrade _grade, SpecialOption _option = SpecialOption.None)        // 최신버전 UData의 생성자  가장 최신버전인 이것이 실질적으로 쓰이는 생성자
    {                                    //하위버전을 최신버전의 변수에 넣는 방법은 추가된 변수를 컨트롤해 코드를 작성해주면 된다. 
        Idx = _idx;
        Value = _value;
        grade = _grade;
        closeness = 0;
        isBattleDeck = false;
        SpecialState = _option;
        gainTime = DateTime.Now;
        isNew = false;
        SetRandomCharType();
        SetLevel();
    }
    /// <summary>
    /// Grade, closeness, level and cType are not set here, so they keep their field defaults.
    /// </summary>
    public UData_Hero_Item(int _idx, int _value, SpecialOption _option = SpecialOption.None)
    {
        Idx = _idx;
        Value = _value;
        isBattleDeck = false;
        SpecialState = _option;
        gainTime = DateTime.Now;
        isNew = false;
    }

    /// <summary>
    /// Only items with grade None are converted; returning true tells Init to save. Value keeps its
    /// last three digits, multiplied by 100: 12345 becomes 345, then 34500 (ratio 3.45). The hat is
    /// reset and a grade is rolled: 50% Normal, 45% Special, 5% Unique, never Legend. Closeness,
    /// character type and level are then reset to match.
    /// </summary>
    public bool CheckingNewHero() 
    {
        if (grade != NewHeroGrade.None) 
        {
            return false;
        }

        Value %= 1000;
        Value *= 100;

        Skin_Hat = 0;

        grade = NewHeroGrade.Normal;
        float _r = UnityEngine.Random.Range(0f, 1f);
        if (_r < 0.5f)
        {
            grade = NewHeroGrade.Normal;
        }
        else if (_r < 0.95f)
        {
            grade = NewHeroGrade.Special;
        }
        else
        {
            grade = NewHeroGrade.Unique;
        }

        closeness = 0;

        SetRandomCharType();
        SetLevel();

        return true;
    }

    /// <summary>
    /// Only Hat is handled. If looking up the equipped hat throws, the hero's base item is returned
    /// instead; other types return null.
    /// </summary>
    public CustomizeItem GetUsedItem(HeroItemType _type) 
    {
        switch (_type) 
        {
            case HeroItemType.Hat:
                try
                {
                    return GetHCustomizeItems().GetItem(HeroItemType.Hat, Skin_Hat);
                }
                catch 
                {
                    return GetHCustomizeItems().GetBaseItem(_type);
                }
        }
        return null;
    }

    public int GetUsedItemIdx(HeroItemType _type)
    {
        switch (_type)
        {
            case HeroItemType.Hat:
                return Skin_Hat;
        }
        return 0;
    }

    /// <summary>
    /// Looks up the skin record by this hero's index and equipped hat; it returns "+ n" or empty
    /// when there is no record or the level is 0.
    /// </summary>
    public string GetUsedLevel(HeroItemType _type)
    {
        switch (_type)
        {
            case HeroItemType.Hat:
                HeroItemInfo _hItem = MonoSave<UData_Hero>.main.GetHeroSkin(HeroItemType.Hat, Idx, Skin_Hat);
                if (_hItem != null) 
                {
                    return _hItem.GetStringLevel();
                }
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Adds a bonus only when a skin record exists for the equipped hat. The result feeds
    /// GetIntRatio and so the current CP.
    /// </summary>
    public float GetItemAddOption()
    {
        float ret = 0;

        HeroItemInfo _hItem = MonoSave<UData_Hero>.main.GetHeroSkin(HeroItemType.Hat, Idx, Skin_Hat);
        if (_hItem != null) 
        {
            ret += CulItemAddOption(_hItem.Level, GetHCustomizeItems().GetItem(HeroItemType.Hat, Skin_Hat).Grade);
        }
        return ret;
    }

    /// <summary>
    /// Base always gives 0. Unique level 5 gives 5 × 0.012 + 0.03 = 0.09, and Legend level 2 gives
    /// 0.03 + 0.07 = 0.10.
    /// </summary>
    public float CulItemAddOption(int _lv, CustomizeGrade _grade)
    {
        switch (_grade)
        {
            case CustomizeGrade.Base:
                return 0;
            case CustomizeGrade.Spacial:
                return _lv * 0.01f;
            case CustomizeGrade.Unique:
                return _lv * 0.012f + 0.03f;
            case CustomizeGrade.Legend:
                return _lv * 0.015f + 0.07f;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only Hat changes the equipped index, but every call saves all hero data.
    /// </summary>
    public void Equip(HeroItemType _type, int _idx)
    {
        switch (_type)
        {
            case HeroItemType.Hat:
                Skin_Hat = _idx;
                break;
        }
        MonoSave<UData_Hero>.main.Save();
    }

    public int PItem_GoldPrice() 
    {
        return MonoSave<UData_Hero>.main.GetSkinBuyGold(HeroItemType.Hat, Idx);
    }

    public int PItem_TotalPick() 
    {
        return MonoSave<UData_Hero>.main.GetTotalSkinPick(HeroItemType.Hat, Idx);
    }

    /// <summary>
    /// The cache is retried on each call while GetInfo keeps returning null.
    /// </summary>
    public HCustomizeItems GetHCustomizeItems() 
    {
        if (tempHCustomItem == null) 
        {
            tempHCustomItem = CustomizeData.instance.GetInfo(Idx);
        }
        return tempHCustomItem;
    }

    public HeroItemInfo GetHItemInfo(HeroItemType _type,  int _idx) 
    {
        HeroItemInfo ret = null;

        switch (_type)
        {
            case HeroItemType.Hat:
                ret = MonoSave<UData_Hero>.main.GetHeroSkin(HeroItemType.Hat, Idx, _idx);
                break;
        }

        return ret;
    }

    public int AddItem(int _idx, HeroItemType _type, bool _isGold)
    {
        switch (_type)
        {
            case HeroItemType.Hat:
                return MonoSave<UData_Hero>.main.AddHeroSkin(HeroItemType.Hat, Idx, _idx, _isGold);
        }
        return 0;
    }

    /// <summary>
    /// Picks an index from 0 to count−1 and casts it, so it matches CharType members only if their
    /// values are consecutive from 0.
    /// </summary>
    public void SetRandomCharType()
    {
        cType = (CharType)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(CharType)).Length);
    }

    public void SetLevel()
    {
        level = CPPtoLv();
    }

    /// <summary>
    /// Unknown grades fall back to the Normal label.
    /// </summary>
    public string GetGradeString()
    {
        switch (grade)
        {
            case NewHeroGrade.Normal:
                return LoadTextData.Get_UI(149);
            case NewHeroGrade.Special:
                return LoadTextData.Get_UI(150);
            case NewHeroGrade.Unique:
                return LoadTextData.Get_UI(151);
            case NewHeroGrade.Legend:
                return LoadTextData.Get_UI(152);
            default:
                return LoadTextData.Get_UI(149);
        }
    }

    public Color GetGradeColor()
    {
        switch (grade)
        {
            case NewHeroGrade.Normal:
                return Color.white;
            case NewHeroGrade.Special:
                return new Color(152f / 255f, 225 / 255f, 1);
            case NewHeroGrade.Unique:
                return new Color(54f / 255f, 1, 54f / 255f);
            case NewHeroGrade.Legend:
                return new Color(255f / 255f, 142f / 255f, 0);
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Starts from original CP minus 50 and subtracts 0.68 × the grade's per-level step until
    /// nothing is left, counting levels. For Normal with CP 70, the 20 left is reduced by 5.44,
    /// 6.12, 6.12 and 6.12, which returns level 5. CP of 50 or less gives level 1.
    /// </summary>
    public int CPPtoLv()
    {
        float _cp = GetOrgCp();
        _cp -= 50;
        int _lv = 1;
        _lv = 1;
        while (_cp > 0)
        {
            _cp -= GetGradeToCP(grade, _lv) * 0.68f;
            _lv++;
        }
        if (_lv <= 0) 
        {
            _lv = 1;
        }
        return _lv;
    }

    /// <summary>
    /// Replaces any current exp with exactly this level's threshold, so exactly one level is
    /// gained.
    /// </summary>
    public void TestLevelUp()
    {
        exp = GetMaxExp(level);
        SetLevelUP();
    }

    /// <summary>
    /// The per-level CP step grows with the square root of the level: Legend at level 10 gives
    /// (int)2.74 + 12 = 14.
    /// </summary>
    public int GetGradeToCP(NewHeroGrade _grade, int _lv)
    {
        switch (_grade)
        {
            case NewHeroGrade.Normal:
                return (int)Mathf.Sqrt(_lv * 0.6f) + 8;
            case NewHeroGrade.Special:
                return (int)Mathf.Sqrt(_lv * 0.65f) + 9;
            case NewHeroGrade.Unique:
                return (int)Mathf.Sqrt(_lv * 0.7f) + 10;
            case NewHeroGrade.Legend:
                return (int)Mathf.Sqrt(_lv * 0.75f) + 12;
            default:
                return 11;
        }
    }

    /// <summary>
    /// Grade, level, exp and closeness are ignored, so two items that differ only in those fields
    /// compare equal.
    /// </summary>
    public bool Compare(UData_Hero_Item _item)
    {
        if (_item == null)
            return false;
        if (Idx == _item.GetHeroIdx() && Value == _item.GetValue() && isBattleDeck == _item.IsBattleDeck() && SpecialState == _item.GetSpecialState() && gainTime == _item.GetGainTime())
        {
            return true;
        }
        return false;
    }

    public int GetHeroIdx()
    {
        return Idx;
    }

    public int GetValue()
    {
        return Value;
    }

    public DateTime GetGainTime()
    {
        return gainTime;
    }

    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// GetMaxExp(1) is 2, so 1 exp at level 1 reads 0.5.
    /// </summary>
    public float GetFloatToExpPercent()
    {
        return (float)exp / (float)GetMaxExp(level);
    }

    /// <summary>
    /// Truncates, so 0.876 becomes 87.
    /// </summary>
    public int GetIntToExpPercent()
    {
        return (int)(GetFloatToExpPercent() * 100);
    }

    public string GetStringToExpPercent()
    {
        return StringMaker.Append(GetIntToExpPercent().ToString(), "%");
    }

    public bool IsBattleDeck()
    {
        return isBattleDeck;
    }

    /// <summary>
    /// Saves all hero data immediately through the singleton.
    /// </summary>
    public void SetBattleDeck(bool _is)
    {
        isBattleDeck = _is;
        MonoSave<UData_Hero>.main.Save();
    }

    public SpecialOption GetSpecialState()
    {
        return SpecialState;
    }

    /// <summary>
    /// Indexes HeroOption by the enum's integer value.
    /// </summary>
    public string GetSpecialStateName() 
    {
        return LoadTextData.HeroOption[(int)SpecialState];
    }

    /// <summary>
    /// Current CP includes closeness and hat bonuses through GetState, while GetOrgCp uses only the
    /// raw Value.
    /// </summary>
    public int GetCp()
    {
        return GetState().GetCP(GetInfo().correctionCP);
    }

    public int GetOrgCp() 
    {
        return GetInfo().State.SetState(GetStateOrgRatio(), SpecialState).GetCP(GetInfo().correctionCP);
    }

    /// <summary>
    /// Value is multiplied by 1 + closeness CP% / 100 + hat bonus: Value 10000 with closeness 50
    /// (5%) and a 0.09 hat gives 11400.
    /// </summary>
    private int GetIntRatio()
    {
        float _v = 1 + (GetCPer_CP() * 0.01f) + GetItemAddOption();
        return (int)(Value * _v);
    }

    public float GetStateRatio()
    {
        return GetIntRatio() / UData_Hero.vUnit;
    }

    public float GetStateOrgRatio()
    {
        return Value / UData_Hero.vUnit;
    }

    public HInfo GetInfo()
    {
        if (tempHInfo == null)
        {
            tempHInfo = HeroBaseInfo.instance.GetInfo(Idx);
        }
        return tempHInfo;
    }

    public Sprite GetUIImage()
    {
        return GetInfo().UI_Image;
    }

    public string GetName()
    {
        // Indexes HeroName by the hero index.
        return LoadTextData.HeroName[Idx];
    }

    /// <summary>
    /// Unknown concepts fall back to the Balance label.
    /// </summary>
    public string GetConceptName()
    {
        switch (GetInfo().Concept)
        {
            case HeroConcept.Balance:
                return LoadTextData.Get_UI(8);
            case HeroConcept.Assassin:
                return LoadTextData.Get_UI(9);
            case HeroConcept.Tanker:
                return LoadTextData.Get_UI(10);
            case HeroConcept.Wizard:
                return LoadTextData.Get_UI(11);
            case HeroConcept.Ranger:
                return LoadTextData.Get_UI(12);
            default:
                return LoadTextData.Get_UI(8);
        }
    }

    public HeroState GetState()
    {
        return GetInfo().State.SetState(GetStateRatio(), SpecialState);
    }

    public float GetDps(int _hIdx = -1)
    {
        return GetState().GetDps(_hIdx);
    }

    public int GetSellHero_Price()
    {
        // The exp bonus percent is truncated to an int before pricing.
        return Setting_Pull.GetHeroSellPrice(GetCp(), (int)GetCPer_Exp(), grade);
    }

    /// <summary>
    /// Gold is granted first, then the hero is removed by Compare, and RemoveHero saves.
    /// </summary>
    public void ThisSell()
    {
        MonoSave<UData_Info>.main.GainGold((GetSellHero_Price()));
        MonoSave<UData_Hero>.main.RemoveHero(this);
    }

    /// <summary>
    /// Returns the closeness actually gained. It returns 0 if closeness is already 100 or more, the
    /// gift type is unknown, or that gift's stock is empty. One gift is consumed before applying
    /// its hero-specific value. Overflow is trimmed: at 95, a gift of 10 reaches 105, so 5 is
    /// reported and closeness is set to 100.
    /// </summary>
    public int Gift(int _gift)
    {
        if (closeness >= 100) return 0;
        int _cls = 1;

        switch (_gift)
        {
            case 0:
                if (MonoSave<UData_Info>.main.Present_book <= 0) return 0;
                MonoSave<UData_Info>.main.Present_book--;
                _cls = HeroBaseInfo.instance.GetInfo(Idx).present_book;
                break;
            case 1:
                if (MonoSave<UData_Info>.main.Present_doll <= 0) return 0;
                MonoSave<UData_Info>.main.Present_doll--;
                _cls = HeroBaseInfo.instance.GetInfo(Idx).present_doll;
                break;
            case 2:
                if (MonoSave<UData_Info>.main.Present_ceramics <= 0) return 0;
                MonoSave<UData_Info>.main.Present_ceramics--;
                _cls = HeroBaseInfo.instance.GetInfo(Idx).present_ceramics;
                break;
            case 3:
                if (MonoSave<UData_Info>.main.Present_4leaf <= 0) return 0;
                MonoSave<UData_Info>.main.Present_4leaf--;
                _cls = HeroBaseInfo.instance.GetInfo(Idx).present_4leaf;
                break;
            default:
                return 0;
        }

        closeness += _cls;
        if (closeness > UData_Hero.MaxCloseness)
        {
            _cls = (int)(_cls - closeness + UData_Hero.MaxCloseness);
            closeness = UData_Hero.MaxCloseness;
        }
        MonoSave<UData_Hero>.main.Save();

        return _cls;
    }

    /// <summary>
    /// Exp bonus percent = rate × closeness, chosen by character type and closeness band: JStyle at
    /// 80 gives 0.5 × 80 = 40. Below 30 it is always 0, and types not listed give 0.
    /// </summary>
    public float GetCPer_Exp()
    {
        float _v = 0;
        switch (cType)
        {
            case CharType.Base:
                if (closeness < 30)
                {
                    _v = 0;
                }
                else if (closeness < 60)
                {
                    _v = 0.2f;
                }
                else
                {
                    _v = 0.4f;
                }
                break;
            case CharType.LStyle:
                if (closeness < 30)
                {
                    _v = 0;
                }
                else if (closeness < 60)
                {
                    _v = 0.3f;
                }
                else
                {
                    _v = 0.3f;
                }
                break;
            case CharType.JStyle:
                if (closeness < 30)
                {
                    _v = 0;
                }
                else if (closeness < 60)
                {
                    _v = 0.15f;
                }
                else
                {
                    _v = 0.5f;
                }
                break;
        }
        return (_v * closeness);
    }

    /// <summary>
    /// There is a jump at 30: closeness 29 gives 0%, 30 gives 3%, and 100 gives 15%.
    /// </summary>
    public float GetCPer_CP()
    {
        float _v = 0;
        if (closeness < 30)
        {
            _v = 0;
        }
        else if (closeness < 60)
        {
            _v = 0.1f;
        }
        else
        {
            _v = 0.15f;
        }
        return (_v * closeness);
    }

    /// <summary>
    /// The bonus is applied first: 200 exp with a 40% bonus adds 280. Level-ups then repeat until
    /// SetLevelUP fails, so one call can gain several levels. Nothing is saved here.
    /// </summary>
    public void SetExp(int _exp)
    {
        _exp += (int)(GetCPer_Exp() * _exp * 0.01f);
        exp += _exp;
        while (true)
        {
            if (!SetLevelUP())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Level 10 needs (int)(0.3 × 10^3.35 + 1.7) = (int)673.3 = 673 exp.
    /// </summary>
    public static int GetMaxExp(int _level)
    {
        return (int)(0.3f * Mathf.Pow(_level, 3.35f) + 1.7f);
    }

    /// <summary>
    /// The target CP is today's original CP plus 1.06 × this level's grade step. It is computed
    /// before Value is replaced, then turned back into a ratio and stored as fixed point. Leftover
    /// exp carries over to the next level.
    /// </summary>
    public bool SetLevelUP()
    {
        int _max = GetMaxExp(level);

        if (exp >= _max)
        {
            HInfo _ht = HeroBaseInfo.instance.GetInfo(Idx);
            int _cp = GetOrgCp();
            float _f = _ht.State.GetHopeCpToRatio(_cp + (int)(GetGradeToCP(grade, level) * 1.06f), _ht.correctionCP, SpecialState);
            exp -= _max;
            Value = (int)(_f * UData_Hero.vUnit);
            level++;
            return true;
        }
        return false;
    }
}

/// <summary>
/// Stores the value plus 1103 as encrypted text under a fixed key; a default struct has a null
/// string and reads as 0.
/// </summary>
public struct SecrectInt
{
    private const string key = "SECRET_INT_KEY_PLACEHOLDER";
    private string _value;
    public int Value
    {
        get
        {
            if (_value == null)
                return 0;
            return int.Parse(EncryptionByPhrase.Decrypt(_value, key)) - 1103;
        }
        set
        {
            _value = EncryptionByPhrase.Encrypt((value + 1103).ToString(), key);
        }
    }
}
