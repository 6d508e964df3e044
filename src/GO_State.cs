/*
 * Holds a unit's numbers and its damage handling. Init must run first: it binds the owner, builds
 * the hp bar and derives the real ranges. Heroes then load base stats through InitState.
 * ApplyFigureToState combines the base values with the Add_* bonuses, which come from special
 * options and hero buffs. ReceiveDamage runs the hit path: shield, blocking, backstab bonus, trap
 * defence, hp loss, a damage popup, a red flash and effects. It ends in death or in a reaction to
 * the attacker.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GO_State : MonoBehaviour
{
    //========External============
    public GO thisGO;                           // 외부 부착 컴포넌트 바인딩 

    public int Hp;                              // 현재 체력
    public int _maxHp = 50;                     // 오리지널 체력값
    public int MpPerAtt;                        // 공격당 증가하는 마나량
    public int Mp;                              // 현재 스킬 충전량 ( 후각 스킬용 )
    public const int MaxMp = 100;               // 최대 스킬 충전량
    public int Att;                             // 실질 공격력
    public float MoveSpeed = 3.5f;              // 이동 속도
    public float AttSpeed = 0.9f;               // 공격 텀 
    public float AttSpeed_Anim = 1f;            // 공격 모션 시간 ( Delay Timile 로 재생 비율을 조절함 )
    public float AttRange = 0.5f;               // 공격 범위
    public float RealAttRange;                  // 공격 사거리. 이미 중심에서 시작한 바운딩 스피어로 인식.
    public float ViewRange = 4;                 // 초기 시야.
    public float RealViewRange;                 // 실제 비져야하는 거리.
    public float Size = 0.38f;                  // 크기
    public float Scale = 0.8f;                  // 모델의 스케일. 이 크기를 변경할 경우 하위 FX들의 위치도 잡아야하니 주의
    public float orgScale;                      // 변신 전에 원래 스케일
    public float HpBarPos = 0.7f;               // Hp바 표시 위치.
    public GO_HpBar go_HpBar;                   // Hp바
    public Transform Shadow;                    // 그림자 스케일
    public GO_Character thisChar;               // 유닛타입 바인딩

    /// <summary>
    /// The base attack before upgrades. SetUpGrade_Att builds ORG_Att from it, and
    /// ApplyFigureToState builds Att from ORG_Att.
    /// </summary>
    public int rORG_Att;                // 강화가 적용되지 않은 순수 Att
    public int ORG_Att;                 // 오리지널 어텍력
    public int ORG_Hp;                  // 오리지널 체력
    public float ORG_AttSpeed = 0;      // 오리지널 어텍 스피드

    /// <summary>
    /// Animation speed starts from 1, and the attack speed bonus is added to it in
    /// ApplyFigureToState.
    /// </summary>
    private const float ORG_AttSpeed_Anim = 1f;      // 애니메이션 오리지널 재생 비율. 혹시팔지도 모르니 상수로 못박는다.

    //===== 피규어에 의한 옵션데이터========
    public float Add_Att;       
    /// <summary>
    /// These bonuses are fractions. 0.1 means +10% for Att and Hp, and 10% less damage for TrapDef.
    /// </summary>
    public float Add_Hp;
    public float Add_Crit;
    public float Add_Def;
    public float Add_AttSpd;
    public float Add_FixDmg;
    public float Add_TrapDef;
    public float Add_BossDmg;

    // 체력 저장용.
    public int MaxHp
    {
        get
        {
            return _maxHp;
        }
        set
        {
            // Every assignment goes through here, so the hp bar is told about each new maximum.
            _maxHp = value;

            // 체력 바 재생성
            if (go_HpBar != null)
            {
                go_HpBar.ChangeMaxHp();
            }
        }
    }

    //=============Method================
    /// <summary>
    /// Hp_Bar 포지션을 셋팅한다.
    /// </summary>
    /// <param name="_goChar"></param>
    public void Init(GO _thisGO)
    {
        // An hp bar is built only for Life units that have none yet. Other units keep go_HpBar
        // null.
        if (go_HpBar == null)
        {
            if (_thisGO.Type == GO_Type.Life)
            {
                go_HpBar = ((GameObject)Instantiate(MonoSingleton<HpBarManager>.instance.UI_HpBar)).GetComponent<GO_HpBar>();
                go_HpBar.transform.SetParent(transform);
            }
        }

        if (go_HpBar != null)
        {
            go_HpBar.Init(this);
        }

        switch (_thisGO.CharType)
        {
            case GO_CharType.Hero:
            case GO_CharType.PrisonerHero:
            case GO_CharType.Prisoner:
                // Hero-side units move 1.3 times faster, so 3.5 becomes 4.55. Calling Init again
                // multiplies again.
                MoveSpeed *= 1.3f;
                break;
            case GO_CharType.Mons:
            case GO_CharType.MonBoss:
            case GO_CharType.MonsSummon:
                break;
        }

        // thisGO is set here, so InitState, ApplyFigureToState and the option methods all need
        // Init to run first.
        thisGO = _thisGO;

        // 크기 처리
        orgScale = Scale;

        // The range is measured from the centre, so it is reach plus body size minus 0.05.
        // AttRange 0.5 with Size 0.38 gives 0.83, and ViewRange 4 gives 4.33.
        RealAttRange = AttRange + Size - 0.05f;
        RealViewRange = ViewRange + Size - 0.05f;

        SetShadow();
    }

    /// <summary>
    /// 트랩 강화 시스템이 발동 됐을시 공격력을 상승. // 스테이지에 의한 강화가 아니다. 
    /// </summary>
    public void SetTrapState()
    {
        // Saves the current attack as the base before scaling it. SetTrapUDG scales from this
        // saved value later.
        ORG_Att = Att;
        Att = LevelCalculate.GetLevelToTrapDMGState(ORG_Att);
    }


    /// <summary>
    /// 유니크 던전을 해금 하였을시 바로 반영해줌
    /// </summary>
    public void SetTrapUDG()
    {
        // Takes effect only in the Unlimited game type. It recomputes from ORG_Att, so it needs
        // SetTrapState to have run.
        if (GameSetting.gameType != GameType.Unlimited)
            return;

        Att = LevelCalculate.GetLevelToTrapDMGState(ORG_Att);
    }

    /// <summary>
    /// Scales base and current values alike, with each product truncated. Power 1.5 turns Att 101
    /// into 151.
    /// </summary>
    public void SetPower(float _power)
    {
        ORG_Att = (int)((float)ORG_Att * _power);
        ORG_Hp = (int)((float)ORG_Hp * _power);

        Att = (int)((float)Att * _power);
        Hp = (int)((float)Hp * _power);
        MaxHp = (int)((float)MaxHp * _power);
    }



    /// <summary>
    /// 강화 레벨에 따라 올려준다.
    /// </summary>
    public void SetUpGrade_Att()
    {
        // 히어로용
        ORG_Att = rORG_Att + (int)((float)rORG_Att * 5f * 0.01f * (float)MonoSingleton<UDG_UInfo>.instance.HeroAtt);
        // Each HeroAtt level adds 5% of rORG_Att, so 200 at level 3 gives 230. Att is reset here,
        // so any Add_Att bonus is gone until ApplyFigureToState runs again.
        Att = ORG_Att;
    }

    /// <summary>
    /// 강화 레벨에 따라 올려준다.
    /// </summary>
    public void SetUpGrade_Hp()
    {
        // 히어로용
        float oldHpRatio = (float)Hp / (float)MaxHp;

        // Each HeroHp level adds 5% of ORG_Hp, and the current hp keeps its ratio. Hp 50 of 100
        // with ORG_Hp 100 at level 4 becomes 60 of 120.
        MaxHp = ORG_Hp + (int)((float)ORG_Hp * 5f * 0.01f * (float)MonoSingleton<UDG_UInfo>.instance.HeroHp);
        Hp = (int)((float)MaxHp * oldHpRatio);
    }

    public void SetViewRange_General()
    {
        // Outside battle both ranges shrink to a fixed 0.5.
        RealAttRange = 0.5f;
        RealViewRange = 0.5f;
    }
    public void SetViewRange_Battle()
    {
        // In battle the attack range is derived again as in Init, but the view range is fixed at
        // 3.5 rather than taken from ViewRange.
        RealAttRange = AttRange + Size - 0.05f;
        RealViewRange = 3.5f;
    }

    /// <summary>
    /// 히어로 스테이트로 부터 정보를 받아온다.
    /// </summary>
    /// <param name="_state"></param>
    public void InitState(HeroState _state)
    {
        // Options are excluded here, so the special option adds its effect only through
        // SetOptionToFigure and the Add_* bonuses.
        rORG_Att = (int)_state.GetAtt(SpecialOption.None);
        ORG_Att = rORG_Att;
        ORG_Hp = (int)_state.GetHP(SpecialOption.None);
        AttSpeed = _state.Delay;
        ORG_AttSpeed = AttSpeed;

        Att = ORG_Att;
        Hp = ORG_Hp;
        MaxHp = ORG_Hp;

        // Reads thisGO, so Init must have run before InitState.
        SetOptionToFigure();
    }


    public void SetOptionToFigure()
    {
        switch (thisGO.specialOption)
        {
            case SpecialOption.AttSpeed_50:
                // These bonuses add up, so each call stacks another +0.25 or +0.5 attack speed.
                Add_AttSpd += 0.25f;
                break;
            case SpecialOption.AttSpeed_100:
                Add_AttSpd += 0.5f;
                break;
        }
    }

    public void HeroOnly_TakeBuffOption(int _arrIdx, SpecialOption _option)
    {
        // Each buff received adds 0.1 to the matching bonus. Two Buff_Att heroes give +0.2, which
        // is applied at the next ApplyFigureToState.
        switch (_option)
        {
            case SpecialOption.Buff_Trap:
                Add_TrapDef += 0.1f;
                break;
            case SpecialOption.Buff_Att:
                Add_Att += 0.1f;
                break;
            case SpecialOption.Buff_Hp:
                Add_Hp += 0.1f;
                break;
        }
    }

    /// <summary>
    /// 버프용 히어로들이 자신의 버프 옵션을 이용중인 모든 유닛에게 전달해준다.
    /// </summary>
    public void HeroOnly_SetBuffOptionToAllHero()
    {
        if (thisGO.specialOption == SpecialOption.None)
            return;

        switch (thisGO.specialOption)
        {
            case SpecialOption.Buff_Trap:
            case SpecialOption.Buff_Hp:
            case SpecialOption.Buff_Att:
                // Only the three buff options are sent to the other heroes; every other option
                // stays with this hero.
                MonoSingleton<HeroManager>.instance.DeilveryBuff(thisGO.specialOption);
                break;
        }
    }

    public void ApplyFigureToState()
    {
        // Att and Hp are rebuilt from the base values. Hp is reset to full, so calling this
        // mid-fight heals the unit.
        Att = ORG_Att + (int)((float)ORG_Att * Add_Att);
        Hp = ORG_Hp + (int)((float)ORG_Hp * Add_Hp);
        MaxHp = Hp;

        switch (thisGO.CharType)
        {
            case GO_CharType.Mons:
            case GO_CharType.MonsSummon:
            case GO_CharType.MonBoss:
                // Monster hp and range are scaled by the custom level settings. The speed bonus is
                // added on every call.
                Hp = (int)(Hp * GameSetting.CustomLvD_Cpr);
                MaxHp = Hp;
                Add_AttSpd += GameSetting.CustomLvD_AttSpeed;
                RealAttRange = RealAttRange * GameSetting.CustomLvD_Range;
                break;
        }

        // 공속
        if (Add_AttSpd > 0.9f)
        {
            Add_AttSpd = 0.9f;
        }
        // The speed bonus is capped at 0.9 first. With ORG_AttSpeed 0.9 and a bonus of 0.25, the
        // delay is 0.675 and the animation rate is 1.25. The floor of 0.1 applies after that.
        AttSpeed = ORG_AttSpeed * (1 - Add_AttSpd);
        AttSpeed_Anim = ORG_AttSpeed_Anim + Add_AttSpd;
        if (AttSpeed < 0.1f)
        {
            AttSpeed = 0.1f;
        }
    }

    /// <summary>
    /// 해당 스페셜 옵션의 유무를 체크.
    /// </summary>
    /// <param name="_oType"></param>
    public bool FindOption(SpecialOption _oType)
    {
        if (thisGO.specialOption == _oType)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 자신의 크기에 맞는 그림자 크기를 조정한다.
    /// </summary>
    public void SetShadow()
    {
        if (Shadow == null)
            return;
        // The shadow is twice the body size on each axis; Size 0.38 gives 0.76.
        Shadow.localScale = new Vector3(Size * 2, Size * 2, 1);
    }

    /// <summary>
    /// 데미지를 입는다.
    /// </summary>
    /// <param name="_who">누구로 부터 데미지를 받는가</param>
    /// <param name="_dmg"> % 보상을 제외한 외부 입력 데미지 </param>
    public void ReceiveDamage(GO _who, int _dmg, int _effectType = 1, float _effectSize = 0f)
    {
        // Only a backstab adds bonus damage and shows the popup in the Critical colour.
        bool isBackStab = false;
        int backStabDmg = 0;
        // 히어로 캐스팅
        if (thisChar != null)
        {
            // 실드 중이면 데미지 무시
            if (thisChar.CheckingShield())
            {
                _dmg = 0;
            }
            // 블로킹
            else if (thisChar.Skill_Blocking.isUse &&
                thisChar.Skill_Blocking.probability > UnityEngine.Random.Range(0f, 1f))
            {
                // The attacker counts as "on the right" when its x is greater. A block happens
                // only if the unit faces that side, so hits from behind are never blocked.
                bool isRight = (_who.thisTrans.position.x > thisGO.thisTrans.position.x) ? true : false;
                if ((thisChar.isRight && isRight) || ((thisChar.isRight == false) && (isRight == false)))
                {
                    thisChar.StartSkill(thisChar.Skill_Blocking);
                    _dmg = 0;
                }
            }

            // The bonus is taken from _dmg after the shield and block checks, so blocked damage
            // stays 0. It needs this unit's RealAttRange to be at least 2.
            if (RealAttRange >= 2f && _who._GoChar != null)
            {
                if (_who._GoChar.Skill_Assassin)
                {
                    isBackStab = true;
                    // Example: 100 damage gets +30 and becomes 130.
                    backStabDmg = (int)((float)_dmg * 0.3f);
                }
            }
        }

        _dmg += backStabDmg;
        if (_who.CharType == GO_CharType.Trap && Add_TrapDef > 0)
        {
            // Trap defence cuts damage by its fraction, truncated. 130 with 0.1 loses 13 and
            // leaves 117.
            _dmg -= (int)((float)_dmg * Add_TrapDef);
        }

        switch (_who.CharType)
        {
            case GO_CharType.Mons:
            case GO_CharType.MonBoss:
            case GO_CharType.Trap:
            case GO_CharType.MonsSummon:

                if (thisGO.CharType == GO_CharType.Hero)
                {
                    // Damage from monsters or traps to a Hero is scaled by the custom level
                    // factor. Other targets and attackers lose the full amount.
                    Hp -= (int)((float)_dmg * GameSetting.CustomLvD_Cpr);
                }
                else
                {
                    Hp -= _dmg;
                }
                break;

            default:
                Hp -= _dmg;
                break;
        }

        // The cap applies after hp is reduced, so it only limits the number shown in the popup.
        if (_dmg > 999)
        {
            _dmg = 999;
        }

        if (isBackStab)
        {
            go_HpBar.Show(Hp, _dmg, GO_NumColor.Critical);
        }
        else
        {
            go_HpBar.Show(Hp, _dmg);
        }

        if (thisGO.go_Sprites != null)
        {
            thisGO.go_Sprites.ShortTimeChangColor(Color.red);
        }

        // A negative effect type skips the hit effect. A size of 0 means twice the attacker's
        // size.
        if (_effectType >= 0)
        {
            if (_effectSize == 0 && _who != null)
            {
                _effectSize = _who.go_State.Size * 2;
            }

            // User attacks show the effect at the target's centre. Other attackers place it toward
            // their side and mirror it to match.
            if (_who.CharType == GO_CharType.User)
            {
                MonoSingleton<EffectManager>.instance.Play(thisGO.thisTrans.position, _effectType, _effectSize);
            }
            else
            {
                MonoSingleton<EffectManager>.instance.Play(
                    GO_Calculator.GetTargetToBlowEffectPos(thisGO, _who.thisTrans.position),
                    _effectType,
                    _effectSize,
                    GO_Calculator.GetTargetToRight(thisGO.thisTrans.position, _who.thisTrans.position));
            }
        }

        if (Hp <= 0)
        {
            //hp가 0이면 그 즉시 지운다.
            thisGO.isActive = false;
            // isActive is cleared before Dead, so other code sees the unit as gone at once, for
            // example the target checks in the action code.
            thisGO.Dead();

            // Kills are logged by source: User kills of monsters count as skill kills, and Trap
            // kills of monsters count as trap kills. A trap killing a hero-side unit shows the
            // blood UI.
            switch (_who.CharType)
            {
                case GO_CharType.User:
                    if (thisChar != null && thisChar.IsMons())
                    {
                        GamePlayLog.AddSkillKill();
                    }
                    break;
                case GO_CharType.Trap:
                    switch (thisGO.CharType)
                    {
                        case GO_CharType.Mons:
                        case GO_CharType.MonBoss:
                        case GO_CharType.MonsSummon:
                            GamePlayLog.AddTrapKill();
                            break;

                        case GO_CharType.Hero:
                        case GO_CharType.PrisonerHero:
                        case GO_CharType.Prisoner:

                            MonoSingleton<BloodUI>.instance.Show();
                            break;
                    }
                    break;
            }
        }
        else
        {
            // A surviving unit hit by a Life attacker reacts to that attacker, so it may fight
            // back.
            if (_who.Type == GO_Type.Life)
            {
                //life 타입이면 인터렉션 스타트.
                thisGO.Interaction(GO_InteractionType.ReceiveDamage, _who);
            }
            else
            {
                //hp가 남아있고 life타입이 아닐경우 처리.
                switch (_who.CharType)
                {
                    default:
                        break;
                    case GO_CharType.User:
                        // User damage does not affect hero-side units here. Any other unit reacts
                        // as if a random hero had hit it.
                        if (thisGO.CharType == GO_CharType.Hero ||
                            thisGO.CharType == GO_CharType.Prisoner ||
                            thisGO.CharType == GO_CharType.PrisonerHero)
                        {
                            break;
                        }
                        //이건 stateObj가 아니라 스킬 오브젝트.
                        thisGO.Interaction(GO_InteractionType.ReceiveDamage, MonoSingleton<HeroManager>.instance.GetRandomHero());
                        break;
                    case GO_CharType.Trap:
                        //이건 stateObj가 아니라 스킬 오브젝트.
                        thisGO.Interaction(GO_InteractionType.ReceiveDamageTrap, _who);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Poison skips the shield, blocking and trap defence, and it does not log the kill source.
    /// </summary>
    public void PoisonDamage(int _dmg)
    {
        Hp -= _dmg;
        go_HpBar.Show(Hp, _dmg, GO_NumColor.Poison);

        if (thisGO.go_Sprites != null)
        {
            thisGO.go_Sprites.ShortTimeChangColor(Color.red);
        }

        if (Hp <= 0)
        {
            //hp가 0이면 그 즉시 지운다.
            thisGO.isActive = false;
            thisGO.Dead();
        }
    }

    public void RecoverHp(int _value)
    {
        // Healing is clamped to the missing hp. With MaxHp 100 and Hp 90, a heal of 30 adds 10,
        // and the popup shows 10.
        if ((_value + Hp) > MaxHp)
        {
            _value = MaxHp - Hp;
        }

        Hp += _value;
        go_HpBar.Show(Hp, _value, GO_NumColor.Heal);

        if (thisChar != null)
        {
            thisChar.go_CharEffect.Play(ParticleType.Heal);
        }
    }

    public void RecoverHp(float _per)
    {
        // The heal is a fraction of MaxHp, truncated: 0.25 of 100 gives 25, and it is then clamped
        // like the int overload.
        int value = (int)((float)MaxHp * _per);

        if ((value + Hp) > MaxHp)
        {
            value = MaxHp - Hp;
        }

        Hp += value;
        go_HpBar.Show(Hp, value, GO_NumColor.Heal);

        if (thisChar != null)
        {
            thisChar.go_CharEffect.Play(ParticleType.Heal);
        }
    }

    /// <summary>
    /// Changes this hero's first action or skills to fit its special option. _heroIdx picks the
    /// per-hero variant, and indices not listed take the default branch or get no change.
    /// </summary>
    public void HeroOnly_ApplyMotion(int _heroIdx)
    {
        // 특수 스킬에 의한 활성화
        switch (thisGO.specialOption)
        {
            // Var0 here is the number of extra side shots that HighImpact fires around the target.
            case SpecialOption.DoubleShot:
                thisChar.Actions[0].Var0 = 1;
                break;
            case SpecialOption.TripleShot:
                thisChar.Actions[0].Var0 = 2;
                break;

            case SpecialOption.Splash:
                switch (_heroIdx)
                {
                    // 강태공.
                    case 65:
                        thisChar.Patterns = new int[] { 0, 0, 1 };
                        thisChar.SetPattern();
                        break;
                    // 불꽃사슴
                    case 84:
                        thisChar.Actions[0].Projectiles = 14;
                        break;
                    // 요괴 / 백사
                    case 104:
                    case 144:
                        thisChar.Actions[0].SplashArea = 0.6f;
                        break;
                    default:
                        thisChar.Actions[0].SplashArea = 0.4f;
                        break;
                }
                break;
            case SpecialOption.KnockBack:
                switch (_heroIdx)
                {
                    // 메이드집사 / 사무라이 / 백성전사
                    case 120:
                    case 121:
                    case 125:
                        thisChar.Actions[0].Projectiles = 6;
                        break;
                    default:
                        thisChar.Actions[0].KnockBack = 0.6f;
                        break;
                }
                break;

            case SpecialOption.AssassinDeal:
                thisChar.Skill_Assassin = true;
                break;
            // Blocking is turned on only for the listed indices; other heroes with this option are
            // left unchanged.
            case SpecialOption.Blocking:
                switch (_heroIdx)
                {
                    // 대장장이 닌자 눈쎔
                    case 100:
                    case 101:
                        thisChar.Skill_Blocking.isUse = true;
                        thisChar.Skill_Blocking.probability = 0.22f;
                        thisChar.Skill_Blocking.animType = GO_AnimationType.Skill0;
                        break;
                }
                break;
            case SpecialOption.CounterAttack:
                switch (_heroIdx)
                {
                    // 현대인 / 달인
                    case 80:
                        thisChar.Skill_Blocking.isUse = true;
                        thisChar.Skill_Blocking.probability = 0.15f;
                        thisChar.Skill_Blocking.animType = GO_AnimationType.Skill0;
                        break;
                    case 103:
                        thisChar.Skill_Blocking.isUse = true;
                        thisChar.Skill_Blocking.probability = 0.18f;
                        thisChar.Skill_Blocking.animType = GO_AnimationType.Skill0;
                        break;
                }
                break;
            case SpecialOption.MultyShot:
                thisChar.Actions[0].Var0 = 3;
                break;
            case SpecialOption.AddRange:
                // Only AttRange changes here. RealAttRange follows only when Init or
                // SetViewRange_Battle derives it again.
                AttRange++;
                break;
        }
    }
}
