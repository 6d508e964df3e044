/*
 * Defines per-hero configuration records and the combat-stat math built on them. HInfo carries a
 * hero's fixed data, and HeroState holds health, attack, delay, attack speed and a special option.
 * From these it derives DPS and a combat power (CP) scaled by HeroBaseInfo's base constants.
 * Passing SpecialOption.None to the getters makes them use the stored option.
 * GetSpecialStateToRatio adds a fixed bonus for each option, and GetHopeCpToRatio inverts the CP
 * formula to find the stat multiplier needed to reach a target CP.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class HInfo
{
    public int HeroIdx;
    public Sprite UI_Image;

    public HeroConcept Concept;
    public HeroState State;

    public float correctionCP;		// Hero의 CP 보정 수치


    public int ReleaseTeamLevel;        // 영입 하기위한 요구 팀 레벨

    public int present_book;
    public int present_doll;
    public int present_ceramics;
    public int present_4leaf;

    public SpecialOption specialOption;

    public HInfo(int _idx)
    {
        HeroIdx = _idx;
    }
}
[Serializable]
public struct HeroState
{
    public int Hp;
    public int Att;
    public float Delay;
    public float AttSpd;
    /// <summary>
    /// Excluded from serialization; the getters below fall back to this value whenever they are
    /// passed SpecialOption.None.
    /// </summary>
    [NonSerialized]
    public SpecialOption specialOption;

    public HeroState(int _hp, int _att, float _delay, float _attSpd = 0f, SpecialOption _ss = SpecialOption.None)
    {
        Hp = _hp;
        Att = _att;
        Delay = _delay;
        AttSpd = _attSpd;
        specialOption = _ss;
    }

    public void Copy(HeroState _state)
    {
        Att = _state.Att;
        Hp = _state.Hp;
        Delay = _state.Delay;
        AttSpd = _state.AttSpd;
        specialOption = _state.specialOption;
    }

    /// <summary>
    /// Returns a new state and leaves this one untouched: Hp and Att are multiplied by ratio
    /// and truncated, Delay and AttSpd are kept, and the option is replaced; for example Hp 120 with
    /// ratio 1.5 becomes 180.
    /// </summary>
    public HeroState SetState(float _ratio, SpecialOption _ss = SpecialOption.None)
    {
        HeroState state = new HeroState(Hp, Att, Delay, AttSpd, _ss);
        state.Hp = (int)((float)state.Hp * _ratio);
        state.Att = (int)((float)state.Att * _ratio);
        return state;

    }

    /// <summary>
    /// Scales Hp and Att in place and truncates them; Hp 120 with ratio
    /// 1.5 becomes 180.
    /// </summary>
    public void SetCPR(float _ratio)
    {
        Hp = (int)((float)Hp * _ratio);
        Att = (int)((float)Att * _ratio);
    }

    /// <summary>
    /// A smaller value means faster attacks, since GetDps divides by it; AttSpeed_50 multiplies by
    /// 0.75 and AttSpeed_100 by 0.5, so AttSpd 1.0 with AttSpeed_100 gives 0.5.
    /// </summary>
    public float GetAttSpeed(SpecialOption _Op = SpecialOption.None)
    {
        if (_Op == SpecialOption.None)
            _Op = specialOption;
        switch (_Op)
        {
            case SpecialOption.AttSpeed_50:
                return AttSpd * .75f;
            case SpecialOption.AttSpeed_100:
                return AttSpd * .5f;
            default:
                return AttSpd;

        }

    }
    public float GetAtt(SpecialOption _Op = SpecialOption.None)
    {
        if (_Op == SpecialOption.None) _Op = specialOption;

        switch (_Op)
        {
            case SpecialOption.Att_15:
                return Att * 1.15f;
            case SpecialOption.Att_20:
                return Att * 1.2f;
            case SpecialOption.Att_25:
                return Att * 1.25f;
            default:
                return Att;
        }
    }
    /// <summary>
    /// Hp_15, Hp_20 and Hp_25 raise health by that percent, so Hp 200 with Hp_20 gives 240; any
    /// other option returns Hp unchanged.
    /// </summary>
    public float GetHP(SpecialOption _Op = SpecialOption.None)
    {
        if (_Op == SpecialOption.None) _Op = specialOption;

        switch (_Op)
        {
            case SpecialOption.Hp_15:
                return Hp * 1.15f;
            case SpecialOption.Hp_20:
                return Hp * 1.2f;
            case SpecialOption.Hp_25:
                return Hp * 1.25f;
            default:
                return Hp;

        }
    }
    /// <summary>
    /// Attack divided by attack speed, both under the stored option, doubled for hero indexes 61
    /// and 62; Att 24 with AttSpd 2 gives 12, or 24 for those two heroes. An AttSpd of 0 makes the
    /// float division return infinity.
    /// </summary>
    public float GetDps(int _hIdx = -1)
    {
        if (_hIdx == 61 || _hIdx == 62)
            return (GetAtt(SpecialOption.None) / GetAttSpeed(SpecialOption.None)) * 2f;
        else
            return GetAtt(SpecialOption.None) / GetAttSpeed(SpecialOption.None);

    }
    /// <summary>
    /// Works out to HP × DPS × Base_Cp / (Base_Dps × Base_HP) × bonus ratio; HP 120 and DPS 12 give
    /// 10 / 10 × 25 = 25, and with DoubleShot the ratio 1.18 gives 29.5, truncated to 29. GetDps is
    /// called without a hero index here, so the double rate for heroes 61 and 62 never enters CP.
    /// </summary>
    public int GetCP(float _correctCPRatio = 1f)
    {
        float f1 = GetHP(SpecialOption.None) / HeroBaseInfo.Base_Dps;
        float f2 = HeroBaseInfo.Base_HP / GetDps();
        return (int)(f1 / f2 * HeroBaseInfo.Base_Cp * GetSpecialStateToRatio(_correctCPRatio, specialOption));
    }

    /// <summary>
    /// Hp and Att both enter CP linearly, so scaling both by r scales CP by r², and the result is
    /// the square root of target over current. Example: HP 120, Att 12 and AttSpd 1 with no bonus
    /// give 36000 over 144000 for HopeCp 100, a ratio of 4 and a result of 2.
    /// </summary>
    public float GetHopeCpToRatio(int HopeCp, float _correctCPRatio = 1f, SpecialOption _hopeSS = SpecialOption.None)
    {
        float division = GetSpecialStateToRatio(_correctCPRatio, _hopeSS) * HeroBaseInfo.Base_Cp * GetHP(_hopeSS) * GetAtt(_hopeSS);
        float divisor = HopeCp * HeroBaseInfo.Base_Dps * HeroBaseInfo.Base_HP * GetAttSpeed(_hopeSS);
        return Mathf.Sqrt(Mathf.Abs(divisor / division));
    }

    /// <summary>
    /// Adds a fixed bonus for each option to the correction ratio, so 1.0 with Splash gives 1.28;
    /// options not listed, including None, return the ratio unchanged.
    /// </summary>
    public static float GetSpecialStateToRatio(float _correctCPRatio, SpecialOption _specialOption)
    {
        float result = _correctCPRatio;

        switch (_specialOption)
        {
            case SpecialOption.DoubleShot:
                result = _correctCPRatio + .18f;
                break;
            case SpecialOption.TripleShot:
                result = _correctCPRatio + .30f;
                break;
            case SpecialOption.Splash:
                result = _correctCPRatio + .28f;   // 0.38f -> 0.28f패치 2019-07-29
                break;
            case SpecialOption.KnockBack:
                result = _correctCPRatio + .05f;
                break;
            case SpecialOption.Dead_Heal:
                result = _correctCPRatio + .10f;
                break;
            case SpecialOption.AssassinDeal:
                result = _correctCPRatio + .25f;   // 0.28f -> 0.25f패치 2019-07-29
                break;
            case SpecialOption.Blocking:
                result = _correctCPRatio + .1f;
                break;
            case SpecialOption.CounterAttack:
                result = _correctCPRatio + .18f;
                break;
            case SpecialOption.Buff_Trap:
                result = _correctCPRatio + .1f;
                break;
            case SpecialOption.Buff_Att:
                result = _correctCPRatio + .15f;
                break;
            case SpecialOption.Buff_Hp:
                result = _correctCPRatio + .15f;
                break;
            case SpecialOption.MultyShot:
                result = _correctCPRatio + .45f;    // 0.5f -> 0.45f패치 2019-07-29
                break;
            case SpecialOption.Skill_Meteo:
                result = _correctCPRatio + .15f;
                break;
            case SpecialOption.Skill_ArrowRain:
                result = _correctCPRatio + .1f;
                break;
            case SpecialOption.Skill_Mummy:
                result = _correctCPRatio + .05f;
                break;
            case SpecialOption.AddRange:
                result = _correctCPRatio + .03f;
                break;
            case SpecialOption.Slow_5:
                result = _correctCPRatio + .07f;
                break;
            case SpecialOption.Slow_10:
                result = _correctCPRatio + .15f;
                break;
        }

        return result;
    }
}
