/*
 * Holds the inspector-set table of skills and carries them out. SkillInfo derives each skill's
 * damage, healing, duration and area from its base fields, the hero team level, per-skill upgrade
 * levels in Setting and, in Unlimited mode, the extra SkillLevel. SkillData is kept as a single
 * instance that survives scene loads, and it looks skills up by name. UseSkill fires the current
 * SkillArea marker and hands the returned point to the matching Director effect, or spawns summons
 * and teleports heroes itself. GetRandPos keeps those units on valid PolyNav2D ground.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillInfo
{
    public SkillName Name;
    public SkillType Type;
    public Sprite Image;

    public int Value;
    public float ValueF;
    public float Time;
    public float Area;

    public int GetValue() {
        int value = Value;

        // Skills without a case here return Value unchanged.
        switch (Name)
        {
            case SkillName.Meteor:
                // For example, Value 100 with a level factor of 2 gives 200. In Unlimited with
                // SkillLevel 3, another 3 × 10% of 200 is added, giving 260.
                value = (int)(Value * LevelDesing.GetLevelToCPR(GameSetting.HeroTeamLevel));
                if (GameSetting.gameType == GameType.Unlimited) value += (int)(MonoSingleton<UDG_UInfo>.instance.SkillLevel * 10f * 0.01f * value);
                break;
            case SkillName.ArrowRain:
                value = (int)(Value * LevelDesing.GetLevelToCPR(GameSetting.HeroTeamLevel));
                if (GameSetting.gameType == GameType.Unlimited) value += (int)(MonoSingleton<UDG_UInfo>.instance.SkillLevel * 10f * 0.01f * value);
                break;
            case SkillName.Heal:
                // The team level adds one point per five levels, and the -1 offsets
                // Skill_AddLV_Heal. For example, Value 5, level 12 and upgrade 1 give 5 + 2 + 1 -
                // 1 = 7. Unlimited also adds half of SkillLevel, truncated.
                if (GameSetting.gameType == GameType.Unlimited)
                    value = Value + (int)(GameSetting.HeroTeamLevel * 0.2f) + Setting.Skill_AddLV_Heal - 1 + (int)(MonoSingleton<UDG_UInfo>.instance.SkillLevel * 0.5f);
                else
                    value = Value + (int)(GameSetting.HeroTeamLevel * 0.2f) + Setting.Skill_AddLV_Heal - 1;
                break;
            case SkillName.Summon:
                value = Value + GameSetting.HeroTeamLevel + Setting.Skill_AddLV_Summon;
                break;
            case SkillName.Bomb:
                value = (int)(Value * LevelDesing.GetLevelToCPR(GameSetting.HeroTeamLevel));
                if (GameSetting.gameType == GameType.Unlimited) value += (int)(MonoSingleton<UDG_UInfo>.instance.SkillLevel * 10f * 0.01f * value);
                break;
        }
        return value;
    }

    public float GetValueF() {
        return ValueF;
    }

    public float GetTime() {
        float value = Time;
        switch (Name)
        {
            case SkillName.Ice:
                value = Time + Setting.Skill_AddLV_Ice;
                // Ice gains one second per upgrade level, capped at 12 seconds.
                if (value > 12f) value = 12f;
                break;
        }
        return value;
    }

    public float GetArea() {
        float value = Area;
        switch (Name)
        {
            case SkillName.Ice:
                // Ice radius gains 0.25 per upgrade level, capped at 4. For example, Area 2 with
                // upgrade 3 gives 2.75.
                value = Area + Setting.Skill_AddLV_Ice * 0.25f;
                if (value > 4f) value = 4f;
                break;
        }
        return value;
    }

    /// <summary>
    /// Applies lv - 1 rounds, each adding lv × 1.5% of the original value, rounded, plus _addVal.
    /// For example, lv 2, value 200 and add 1 give 200 + 6 + 1 = 207. With lv 1 or below, the value
    /// comes back unchanged.
    /// </summary>
    public static int LvToValue (int _lv, int _value, int _addVal)
    {
        int beforeVal = _value;

        for (int i = 1; i < _lv; i++)
        {
            _value = Mathf.RoundToInt(_value + _lv * (beforeVal * (0.015f))) + _addVal;
        }

        return _value;
    }
}

public class SkillData : MonoBehaviour
{
    public SkillInfo[] Items;
    public List<GO_Character> Summons = new List<GO_Character>();

    public static SkillData instance;

    private void Awake()
    {
        if (instance != null)
        {
            // A second copy removes only its own component and leaves the first instance in place.
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    public SkillInfo GetSkillInfo(SkillName _name)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].Name == _name)
            {
                return Items[i];
            }
        }
        Debug.Log("스킬정보가 없음");
        
        // On a miss, a default SkillInfo is returned instead of null, so callers get zero values
        // rather than an exception.
        return new SkillInfo();
    }

    /// <summary>
    /// True from the start of a teleport until the longest hero delay has passed.
    /// </summary>
    public bool isTelepoting;

    public void UseSkill(SkillInfo _info)
    {
        switch (_info.Name)
        {
            case SkillName.Meteor:
                // Meteor and Bomb pass the raw Area field, while the other effects go through
                // GetArea.
                Director.instance.GetMeteor().Play(
                    SkillArea.instance.Use(),
                    _info.GetValue(),
                    _info.Area
                    );
                break;

            case SkillName.ArrowRain:
                Director.instance.GetArrowRain().Play(
                    SkillArea.instance.Use2(_info.GetTime()),
                    _info.GetValue(),
                    _info.GetTime(),
                    _info.GetArea()
                    );
                break;

            case SkillName.Heal:
                Director.instance.GetHealing().Play(
                    SkillArea.instance.Use2(Direct_Heal.GetSkillUsingTime(_info.GetValue())),
                    _info.GetValue(),
                    _info.GetValueF(),
                    _info.GetArea()
                    );
                break;

            case SkillName.Summon:
                // The marker lingers 0.75 s, which is when the last of the three staggered drops
                // (0.25, 0.5 and 0.75 s) starts.
                var pos = SkillArea.instance.Use2(0.75f);
                float _areaTime = _info.GetArea();
                float levelF = LevelDesing.GetLevelToCPR(GameSetting.HeroTeamLevel);

                for (int i = 0; i < 3; i++)
                {
                    var _muum = Instantiate(TempResManager.instance.Mummy).GetComponent<GO_Character>();
                    Summons.Add(_muum);
                    _muum.Init(MonoSingleton<StageManager>.instance.NowMap().monsTrans, GetRandPos(_areaTime, pos),
                        1, GO_Discern.Ally, GO_CharType.UserSummon, 0, HeroGrade.Normal, null);
                    // Summons are tracked in Summons and scaled by the same level factor that
                    // damage skills use.
                    _muum.go_State.SetPower(levelF);
                    var _skyDrop = _muum.thisGobj.AddComponent<SkyDropChar>();
                    _skyDrop.Init(_muum);
                    _muum.thisGobj.GetComponent<SkyDropChar>().Play((i+1) * 0.25f);
                }

                SoundManager.instance.PlayOneShot(34);
                break;

            case SkillName.Teleporting:
                isTelepoting = true;
                int allCount = MonoSingleton<HeroManager>.instance.AllCount();
                var pos2 = SkillArea.instance.Use();
                float _areaTime2 = _info.GetArea();
                float _maxDelay = 0f;
                for (int i = 0; i < allCount; i++)
                {
                    // Random.Range with ints excludes 5, so each hero waits 0, 0.15, 0.3, 0.45 or
                    // 0.6 s; EndTeleporting waits for the largest of these.
                    float _delay = (Random.Range(0, 5))*0.15f;
                    StartCoroutine(Teleporting(MonoSingleton<HeroManager>.instance.GetHero(i), _delay, GetRandPos(_areaTime2, pos2)));
                    _maxDelay = (_delay > _maxDelay) ? _delay : _maxDelay;
                }
                StartCoroutine(EndTeleporting(_maxDelay));
                break;

            case SkillName.Ice:
                Director.instance.GetIce().Play(
                    SkillArea.instance.Use2(Direct_Ice.GetSkillUsingTime(_info.GetTime())),
                    _info.GetValueF(),
                    _info.GetTime(),
                    _info.GetArea()
                    );
                break;

            case SkillName.Bomb:
                Director.instance.GetBomb().Play(
                    SkillArea.instance.Use(),
                    _info.GetValue(),
                    _info.Area
                    );
                break;
        }
    }

    /// <summary>
    /// Tries up to 20 random points within _size of the centre and returns the first one PolyNav2D
    /// accepts. If none pass, it returns the edge point closest to the last try.
    /// </summary>
    Vector2 GetRandPos(float _size, Vector2 _movePos)
    {
        Vector2 _pos = Vector2.zero;

        for (int i = 0; i < 20; i++)
        {
            _pos = Random.insideUnitCircle * _size + _movePos;
            if (PolyNav2D.current.PointIsValid(_pos)) return _pos;
        }

        return PolyNav2D.current.GetCloserEdgePoint(_pos);
    }

    IEnumerator Teleporting(GO_Character _char, float _time, Vector2 _pos)
    {
        yield return new WaitForSeconds(_time);
        // The effect plays at the old spot before the move and again at the new one.
        EffectManager.instance.Play((Vector2)_char.thisTrans.position, 13, _char.go_State.Size * 1.5f, true);
        _char.thisTrans.position = _pos;
        _char.CommonAnimPlay(AnimHash.Spring);
        _char.ResetData();
        _char.Move(_pos, 2, false);
        EffectManager.instance.Play(_pos, 13, _char.go_State.Size * 1.5f, true);
        // Heroes that were hidden are shown, so a teleport always brings them into view.
        if (!_char.isShow) _char.Show();
        
        SoundManager.instance.PlayOneShot(24);
    }

    IEnumerator EndTeleporting(float _maxDelay)
    {
        isTelepoting = true;
        yield return new WaitForSeconds(_maxDelay);
        isTelepoting = false;
    }
}
