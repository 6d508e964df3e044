/*
 * Runs the prison recruit screen. While the panel is open it shows the prices, the free-charge
 * timer and idle cell animations, and it turns a button press into one or three new heroes. Each
 * button checks the currency and the hero cap, stores its PrisonPullType in NowPullType and hands
 * over to prisonBreaken. GetPull then checks and spends the cost again, and for each slot rolls
 * the grade, hero and combat power into a Pull_Data. It saves those heroes and starts their
 * PullItem reveals. Pull_Data picks the special option in its constructor and adjusts Cp to match
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// One rolled recruit before it is saved: hero index, raw combat power, grade, and a special option
/// drawn from tables chosen by the hero's concept.
/// </summary>
public struct Pull_Data
{
    public int      HeroIdx;
    public int      Cp;
    public SpecialOption   SpecialOption;
    public NewHeroGrade    Grade;
    /// <summary>
    /// Grade None or Normal always gets no option and keeps Cp unchanged. Other grades read the
    /// hero's base entry, so HeroBaseInfo must hold this index.
    /// </summary>
    public Pull_Data(int _idx, int _cp, NewHeroGrade _Grade = NewHeroGrade.Normal)
    {
        HeroIdx   = _idx;
        Cp        = _cp;
        Grade      = _Grade;
        // Legend and Unique use the richer tables, may get the hero's own option and retry when
        // they draw None. Special uses the tables with two None entries, so a Special Tanker gets
        // no option in 2 of 9 draws.
        bool specialLimit = (Grade == NewHeroGrade.Legend || Grade == NewHeroGrade.Unique);
        bool isRate = true;
        if (Grade == NewHeroGrade.None || Grade == NewHeroGrade.Normal)
        {
            SpecialOption = global::SpecialOption.None;
        }
        else
        {
            HInfo myInfo = HeroBaseInfo.instance.GetInfo(HeroIdx);
            SpecialOption[] array;
            // Any concept not listed, like Balance, uses the last pair of tables.
            switch (myInfo.Concept)
            {
                case HeroConcept.Tanker:
                    if (specialLimit == false)
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.None,
                                    SpecialOption.Att_15, SpecialOption.Hp_15,
                                    SpecialOption.Hp_20, SpecialOption.AttSpeed_50,
                                    SpecialOption.Splash, SpecialOption.Slow_5, SpecialOption.KnockBack,
                        };
                    }
                    else
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.Att_15,
                                    SpecialOption.Att_20, SpecialOption.Hp_20,
                                    SpecialOption.Hp_25, SpecialOption.AttSpeed_50,
                                    SpecialOption.Splash, SpecialOption.KnockBack, SpecialOption.Slow_5, SpecialOption.Slow_10,
                                    SpecialOption.Dead_Heal
                        };
                    }
                    break;
                case HeroConcept.Assassin:
                    if (specialLimit == false)
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.None,
                                    SpecialOption.Att_15, SpecialOption.Att_20,
                                    SpecialOption.Hp_15, SpecialOption.Hp_20,
                                    SpecialOption.AttSpeed_50, SpecialOption.Slow_5, SpecialOption.AssassinDeal
                        };
                    }
                    else
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.Att_20,
                                    SpecialOption.Att_25, SpecialOption.Hp_15,
                                    SpecialOption.Hp_20, SpecialOption.AttSpeed_50, SpecialOption.AttSpeed_100,
                                    SpecialOption.Slow_10, SpecialOption.AssassinDeal
                        };
                    }
                    break;
                case HeroConcept.Ranger:
                    if (specialLimit == false)
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.None,
                                    SpecialOption.Att_15, SpecialOption.Att_20,
                                    SpecialOption.Hp_15, SpecialOption.AttSpeed_50,
                                    SpecialOption.AddRange, SpecialOption.DoubleShot, SpecialOption.KnockBack
                        };
                    }
                    else
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.Att_20,
                                    SpecialOption.Att_25, SpecialOption.Hp_15,
                                    SpecialOption.Hp_20, SpecialOption.AttSpeed_50, SpecialOption.AttSpeed_100,
                                    SpecialOption.AddRange, SpecialOption.DoubleShot, SpecialOption.TripleShot, SpecialOption.KnockBack
                        };
                    }
                    break;
                case HeroConcept.Wizard:
                    if (specialLimit == false)
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.None,
                                    SpecialOption.Att_15, SpecialOption.Att_20,
                                    SpecialOption.Hp_15, SpecialOption.Hp_20,
                                    SpecialOption.AddRange, SpecialOption.DoubleShot,
                        };
                    }
                    else
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.Att_15,
                                    SpecialOption.Att_20, SpecialOption.Hp_15,
                                    SpecialOption.Hp_20,
                                    SpecialOption.AddRange, SpecialOption.DoubleShot, SpecialOption.TripleShot, SpecialOption.Dead_Heal
                        };
                    }
                    break;
                case HeroConcept.Balance:
                default:
                    if (specialLimit == false)
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.None,
                                    SpecialOption.Att_15, SpecialOption.Att_20,
                                    SpecialOption.Hp_15, SpecialOption.Hp_20,
                                    SpecialOption.AttSpeed_50, SpecialOption.Splash, SpecialOption.KnockBack
                        };
                    }
                    else
                    {
                        array = new SpecialOption[] {
                                    SpecialOption.None, SpecialOption.Att_20,
                                    SpecialOption.Att_25, SpecialOption.Hp_15,
                                    SpecialOption.Hp_20, SpecialOption.AttSpeed_50,
                                    SpecialOption.Splash, SpecialOption.KnockBack, SpecialOption.Slow_5, SpecialOption.AssassinDeal
                        };
                    }
                    break;
            }
            // 영웅 고유 스페셜옵션이 있을 시
            if (specialLimit == true && myInfo.specialOption != global::SpecialOption.None)
                array[0] = myInfo.specialOption;

            // Every Legend and Unique table has exactly one None, at index 0, and the hero's own
            // option has just replaced it when the hero has one. In that case no draw can give
            // None and the retry below never runs. Otherwise a Legend Tanker draws None 1 time in
            // 11 and tries up to ten more times.
            SpecialOption = array[Random.Range(0, array.Length)];
            // 레전드/유니크라면 스페셜 당첨안될시 10회 반복 후 포기
            if (specialLimit == true && SpecialOption == global::SpecialOption.None)
            {
                for (int i = 0; i < 10; ++i)
                {
                    SpecialOption = array[UnityEngine.Random.Range(0, array.Length)];
                    if (SpecialOption != global::SpecialOption.None)
                        break;
                }
            }


            // Flat Att and Hp options lower the rolled power and every other option raises it. A
            // Cp of 1000 becomes 980 with Att_15 or Hp_15, 960 with the 20s, 940 with the 25s, and
            // 1100 with any other option such as Splash. The int cast truncates the result.
            if (SpecialOption != global::SpecialOption.None)
            {
                switch (SpecialOption)
                {
                    case SpecialOption.Att_15:
                    case SpecialOption.Hp_15: // 1~3% 감소
                        Cp = (int)(Cp * 0.98f);
                        break;
                    case SpecialOption.Att_20:
                    case SpecialOption.Hp_20: // 4~6% 감소
                        Cp = (int)(Cp * 0.96f);
                        break;
                    case SpecialOption.Att_25: // 4~6% 감소
                    case SpecialOption.Hp_25:
                        Cp = (int)(Cp * 0.94f);
                        break;
                    default: // 기본 10% 상승
                        Cp = (int)(Cp * 1.1f);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Both helpers look up the hero's base entry again on every call.
    /// </summary>
    public float GetThisHeroCorrenctionCP()
    {
        return HeroBaseInfo.instance.GetInfo(HeroIdx).correctionCP;
    }

    public HeroState GetThisHeroState()
    {
        return HeroBaseInfo.instance.GetInfo(HeroIdx).State;
    }
}
public class PrisonManager : MonoSingleton<PrisonManager> 
{
    [SerializeField] GameObject Panel;

    [SerializeField] Text Text_FreeNumber;
    [SerializeField] Text Text_FreeTime;
    [SerializeField] Text Text_p1_Price;
    [SerializeField] Text Text_p2_Price;
    [SerializeField] Text Text_p3_Price;
    [SerializeField] Animator[] prisonAnims;

    [SerializeField] GameObject BtnPrison_3_Base;
    [SerializeField] GameObject BtnPrison_3_Free;
    [SerializeField] Text TextPrison_3_Free;

    [SerializeField] GameObject Gobj_Free_Inner_Text;
    [SerializeField] GameObject Gobj_Free_Inner_Ad;

    public PrisonBreaken prisonBreaken;
    /// <summary>
    /// Counter toward the next idle cell animation. IERefresh_FreePrison adds 1 to 6 to it each
    /// second and plays an animation once it reaches tempCountMax.
    /// </summary>
    int tempCount;

    const int tempCountMax = 15;
    public bool isOpen;
    /// <summary>
    /// The Btn_PrisonSave handlers set this before prisonBreaken.Show, and GetPull reads it, so it
    /// decides which cost GetPull charges and which odds it uses.
    /// </summary>
    public PrisonPullType NowPullType;
    /// <summary>
    /// Handle of the running refresh loop, kept so that Open and Close can stop it and two loops
    /// never run at once.
    /// </summary>
    Coroutine coroutine;
    /// <summary>
    /// Heroes unlocked at the current team level, rebuilt by SetRandHero before each pull.
    /// </summary>
    List<int> findArray = new List<int>();
    /// <summary>
    /// Fills the price labels and shows the free version of the three-hero button while GPNumber is
    /// above zero. GetPull calls this again after spending one, so the button follows the new
    /// count.
    /// </summary>
    void SetOpen()
    {
        // A random start between 0 and 14 staggers the first idle animation after each opening.
        tempCount = UnityEngine.Random.Range(0, tempCountMax);
        Text_p1_Price.text = Setting_Pull.Prison_1_Price.ToString();
        Text_p2_Price.text = 50.ToString();
        Text_p3_Price.text = 140.ToString();
        if(MonoSave<UData_Info>.main.GPNumber > 0)
        {
            BtnPrison_3_Base.SetActive(false);
            BtnPrison_3_Free.SetActive(true);
            TextPrison_3_Free.text = LoadTextData.Get_UI(91, MonoSave<UData_Info>.main.GPNumber.ToString());
        }
        else
        {
            BtnPrison_3_Base.SetActive(true);
            BtnPrison_3_Free.SetActive(false);
        }
    }

    void Refresh_FreePrison()
    {
        // Lets the save data update the free charge from the time that has passed before it is
        // read.
        MonoSave<UData_Info>.main.CheckingFreePrisonTime();
        int _NowValue = MonoSave<UData_Info>.main.FreePrison;
        // The label always shows a maximum of one free charge.
        Text_FreeNumber.text = StringMaker.Append(_NowValue.ToString(), "/", 1.ToString());
        if (_NowValue >= 1)
        {
            Text_FreeTime.text = "MAX";
        }
        else
        {  
            int temp = MonoSave<UData_Info>.main.GetFreePrisonSec();
            if (temp > 0)
            {
                // Splits the remaining seconds into minutes and seconds: 125 gives 2 and 5, shown
                // as "02:05".
                int temp2 = (int)(temp / 60f);
                temp -= (temp2 * 60);
                Text_FreeTime.text = StringMaker.Append(temp2.ToString("00"), ":", temp.ToString("00"));
            }
            else
            {
                Text_FreeTime.text = "MAX";
            }
        }

        // With no free charge the button shows the video prompt instead of the free text, matching
        // Btn_PrisonSave_0, which offers a video in that case.
        if(MonoSave<UData_Info>.main.FreePrison <= 0)
        {
            Gobj_Free_Inner_Text.SetActive(false);
            Gobj_Free_Inner_Ad.SetActive(true);
        }
        else
        {
            Gobj_Free_Inner_Text.SetActive(true);
            Gobj_Free_Inner_Ad.SetActive(false);
        }
    }

    /// <summary>
    /// Runs while the panel is open and refreshes the free timer every second. Once the counter
    /// reaches the limit it plays one of the first four prisonAnims at random, so that array needs
    /// at least four entries.
    /// </summary>
    IEnumerator IERefresh_FreePrison()
    {
        while (true)
        {
            Refresh_FreePrison();
            yield return new WaitForSeconds(1f);
            if (tempCount >= tempCountMax)
            {
                tempCount = 0;
                prisonAnims[UnityEngine.Random.Range(0, 4)].Play(AnimHash.Play, 0, 0);
            }
            else
            {
                tempCount += UnityEngine.Random.Range(1, 7);
            }
        }
    }

    public void Open()
    {
        isOpen = true;
        SetOpen();
        // Registers Close with the escape handler so the back key closes the panel; Close removes
        // it again.
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        Panel.SetActive(true);
        MonoSingleton<LobbyManager>.instance.HideFieldAndBackground();

        // Stops a loop left from an earlier opening so that only one refresh runs.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(IERefresh_FreePrison());
    }

    public void Close()
    {
        isOpen = false;
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        MonoSingleton<LobbyManager>.instance.ShowFieldAndBackground();
        
        Panel.SetActive(false);

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
    
    #region 조사
    /// <summary>
    /// Refuses a pull when 120 or more heroes are owned. It shows the count against that cap and
    /// passes the hero list's Open as the popup's confirm action. Every pull button checks this
    /// after the currency.
    /// </summary>
    public bool CheckingHeroCount()
    {
        if (MonoSave<UData_Hero>.main.GetCount() >= 120)
        {
            MonoSingleton<LB_ConfirmPopup>.instance.GetItem().Show(LoadTextData.Get_UI(43), StringMaker.Append(MonoSave<UData_Hero>.main.GetCount().ToString(), "/", 120.ToString()), 
                new EventDelegate(MonoSingleton<LUI_HeroList>.instance.Open), null, 44);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tells whether the save can pay for the given pull type, without spending anything. Gem_1 can
    /// be paid with either a positive GPNumber or 140 gems, and unknown types are never payable.
    /// </summary>
    public bool CheckingPrisonSave(PrisonPullType _type)
    {
        switch (_type)
        {
            case PrisonPullType.Free:
                if (MonoSave<UData_Info>.main.FreePrison > 0)
                    return true;
                else
                    return false;
            case PrisonPullType.Gold:
                if (MonoSave<UData_Info>.main.Gold >= Setting_Pull.Prison_1_Price)
                    return true;
                else
                    return false;
            case PrisonPullType.Gem_0:
                if (MonoSave<UData_Info>.main.Gem >= 50)
                    return true;
                else
                    return false;
            case PrisonPullType.Gem_1:
                if (MonoSave<UData_Info>.main.GPNumber > 0)
                    return true;
                else if (MonoSave<UData_Info>.main.Gem >= 140)
                    return true;
                else
                    return false;
            default:
                return false;
        }
    }



    /// <summary>
    /// Without a free charge this offers a rewarded video when one is ready, or else an alert, and
    /// returns without pulling. The video only adds a charge, so the player must press again to
    /// recruit.
    /// </summary>
    public void Btn_PrisonSave_0()
    {
        if (!CheckingPrisonSave(PrisonPullType.Free))
        {
            if (AdVideoManager.instance.IsRewardReady())
            {
                MonoSingleton<LB_ConfirmPopup>.instance.GetItem().Show(LoadTextData.Get_UI(73), LoadTextData.Get_UI(74),
                    new EventDelegate(ViewVideo), null, 75);
            }
            else
            {
                MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(LoadTextData.Get_UI(73), 42);
            }
            return;
        }

        if (!CheckingHeroCount())
            return;

        NowPullType = PrisonPullType.Free;
        prisonBreaken.Show();
    }


    public void ViewVideo()
    {
        AdVideoManager.instance.PlayVideo(new EventDelegate(RewardViewVideo), "Prison");
    }
    /// <summary>
    /// Video reward callback: grants one free charge and redraws the timer and button at once.
    /// </summary>
    public void RewardViewVideo()
    {
        MonoSave<UData_Info>.main.GainFreePrison(1);
        Refresh_FreePrison();
    }


    /// <summary>
    /// The gold and gem buttons follow the same order as the free one: payment, hero cap,
    /// NowPullType, then prisonBreaken.Show. Too little gold shows an alert, while too few gems
    /// open the shop.
    /// </summary>
    public void Btn_PrisonSave_1()
    {
        if (!CheckingPrisonSave(PrisonPullType.Gold))
        {
            MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(LoadTextData.Get_UI(41), 42);
            return;
        }

        if (!CheckingHeroCount())
            return;

        NowPullType = PrisonPullType.Gold;
        prisonBreaken.Show();
    }
    public void Btn_PrisonSave_2()
    { 
        if (!CheckingPrisonSave(PrisonPullType.Gem_0))
        {
            ShopManager.instance.Open(false);
            return;
        }

        if (!CheckingHeroCount())
            return;

        NowPullType = PrisonPullType.Gem_0;
        prisonBreaken.Show();
    }

    public void Btn_PrisonSave_3()
    {
        if (!CheckingPrisonSave(PrisonPullType.Gem_1))
        {
            ShopManager.instance.Open(false);
            return;
        }

        if (!CheckingHeroCount())
            return;

        NowPullType = PrisonPullType.Gem_1;
        prisonBreaken.Show();
    }
    /// <summary>
    /// Shows the pull's hero count and a combat power range widened by 10 percent on each side: a
    /// min of 1000 and a max of 2000 display as "900-2200". The int argument is cast to
    /// PrisonPullType.
    /// </summary>
    public void ShowInfo(int _type)
    {
        PrisonPullType _prisonType = (PrisonPullType)_type;
        int teamLevel = MonoSave<UData_Info>.main.GetTeamLevel();
        int minValue = (int)(LevelDesing.RandomMinCp(teamLevel, _prisonType) * 0.9f);
        int maxValue = (int)(LevelDesing.RandomMaxCpPlus(teamLevel, _prisonType) * 1.1f);
        int count = 1;
        string titleText = string.Empty;
        switch (_prisonType)
        {
            case PrisonPullType.Free:
                titleText = LoadTextData.Get_UI(30);
                count = 1;
                break;
            case PrisonPullType.Gold:
                titleText = LoadTextData.Get_UI(31);
                count = 1;
                break;
            case PrisonPullType.Gem_0:
                titleText = LoadTextData.Get_UI(32);
                count = 1;
                break;
            case PrisonPullType.Gem_1:
                titleText = LoadTextData.Get_UI(33);
                count = 3;
                break;
        }
        string source = StringMaker.Append(minValue.ToString(), "-", maxValue.ToString());
        MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(titleText, StringMaker.Append(LoadTextData.Get_UI(45, count.ToString()),"\n",LoadTextData.Get_UI(46,source)), 42);
    }

    /// <summary>
    /// Carries out the pull stored in NowPullType. It returns false without spending anything if
    /// the pull can no longer be paid for, since the currency may have changed since the button
    /// press.
    /// </summary>
    public bool GetPull()
    {
        // 돈 검사후 마이너스함
        if (!CheckingPrisonSave(NowPullType))
            return false;
        switch (NowPullType)
        {
            case PrisonPullType.Free:
                MonoSave<UData_Info>.main.SpendFreePrison(1);
                break;
            case PrisonPullType.Gold:
                MonoSave<UData_Info>.main.SpendGold(Setting_Pull.Prison_1_Price);
                break;
            case PrisonPullType.Gem_0:
                MonoSave<UData_Info>.main.SpendGem(50, GemLogType.Using_Prsion_3);
                break;
            case PrisonPullType.Gem_1:
                // A Gem_1 pull spends a GPNumber first and charges 140 gems only when
                // SpendGPNumber returns false.
                if (MonoSave<UData_Info>.main.SpendGPNumber())
                {
                    // 변경 후 버튼 갱신
                    SetOpen();
                }
                else
                {
                    MonoSave<UData_Info>.main.SpendGem(140, GemLogType.Using_Prsion_4);
                }
                break;
        }
        int teamLevel = MonoSave<UData_Info>.main.GetTeamLevel();
        int min = 0;
        int max = 0;
        if (min < 50)
            min = 50;

        int pickCount = 0;

        Pull_Data[] tempPulls;



        float prob_sp = LevelDesing.GetSpecailProbability(NowPullType);
        float prob_normal = 1f;
        float prob_special = 0f;
        float prob_unique = 0f;
        int Min_Unique = 0;
        int Max_Unique = 1;

        // Each type sets cumulative thresholds for one roll between 0 and 1. For Free and Gold the
        // odds are 67% Normal, 28% Special, 4.9% Unique and 0.1% Legend. Gem pulls set prob_normal
        // to 0, so they never give Normal and split 75%, 21.5% and 3.5%.
        switch (NowPullType)
        {
            case PrisonPullType.Free:
                pickCount = 1;
                prob_normal  = 0.67f;
                prob_special = 0.95f;
                prob_unique  = 0.999f;
                Min_Unique = 0;
                Max_Unique = 1;
                break;
            case PrisonPullType.Gold:
                pickCount = 1;
                prob_normal  = 0.67f;
                prob_special = 0.95f;
                prob_unique  = 0.999f;
                Min_Unique = 0;
                Max_Unique = 1;
                break;
            case PrisonPullType.Gem_0:
                pickCount = 1;
                prob_normal  = 0f;
                prob_special = 0.75f;
                prob_unique  = 0.965f;
                Min_Unique = 0;
                Max_Unique = 1;
                break;
            case PrisonPullType.Gem_1:
                pickCount = 3;
                prob_normal  = 0f;
                prob_special = 0.75f;
                prob_unique  = 0.965f;
                Min_Unique = Setting_Pull.Prison_3_minHigh;
                Max_Unique = 2;
                break;
        }

        tempPulls = new Pull_Data[pickCount];
        int[] rawCps = new int[pickCount];
        // Builds the hero pool once per pull. Heroes are drawn with replacement, so a three-hero
        // pull can repeat a hero, and an empty pool makes the list index throw.
        SetRandHero();

        int unqiueCount = 0;
        for (int i = 0; i < pickCount; ++i)
        {
            int _idx = GetPullRandHeroIdx();

            float rate = UnityEngine.Random.Range(0f, 1f);

            NewHeroGrade _Grade = NewHeroGrade.Normal;
            if (rate < prob_normal)
                _Grade = NewHeroGrade.Normal;
            else if (rate < prob_special)
                _Grade = NewHeroGrade.Special;
            else if (rate < prob_unique)
            {
                _Grade = NewHeroGrade.Unique;
                unqiueCount ++;
            }
            else
            {
                _Grade = NewHeroGrade.Legend;
                unqiueCount ++;
            }

            // Caps Unique and Legend results per pull at Max_Unique: in a Gem_1 pull a third high
            // roll, even a Legend, becomes Special. With a single pick the cap of 1 never applies.
            if (unqiueCount > Max_Unique)
            {
                _Grade = NewHeroGrade.Special;
                unqiueCount --;
            }

            // One roll in five uses the isMaxHigh version of the power bounds. Adding 1 to max
            // lets max itself be drawn, because the int Random.Range excludes its upper end.
            bool isMaxHigh = UnityEngine.Random.Range(0f, 1f) < 0.2f ? true : false;

            min = LevelDesing.RandomMinCp(teamLevel, NowPullType, isMaxHigh);
            max = LevelDesing.RandomMaxCp(teamLevel, NowPullType, isMaxHigh);
            rawCps[i] = UnityEngine.Random.Range(min, max + 1);
            tempPulls[i] = new Pull_Data(_idx, rawCps[i], _Grade);
        }

        // 유니크 이상 최소 갯수 미달 시 뒤에서부터 유니크로 변경
        if (unqiueCount < Min_Unique)
        {
            // Only Gem_1 has a nonzero Min_Unique. This walks back from the last slot, rebuilding
            // Special or lower slots as Unique until Min_Unique is met, and the rebuild draws a
            // new special option from the Unique table.
            for(int i = pickCount - 1; i >= 0; -- i)
            {
                if (unqiueCount >= Min_Unique)
                    break;
                if (tempPulls[i].Grade == NewHeroGrade.Special || tempPulls[i].Grade == NewHeroGrade.None || tempPulls[i].Grade == NewHeroGrade.Normal)
                {
                    tempPulls[i] = new Pull_Data(tempPulls[i].HeroIdx, rawCps[i], NewHeroGrade.Unique);
                    ++ unqiueCount;
                }
            }
        }

        int maxCount = prisonBreaken.RandPos.Length;
        for (int j = 0; j < pickCount; ++j)
        {
            // Converts each rolled Cp into a ratio from the hero's state, correction value and
            // option, and stores it as an int scaled by 10000, so a ratio of 1.2345 is saved as
            // 12345.
            HeroState state = tempPulls[j].GetThisHeroState();
            float ratio = state.GetHopeCpToRatio(tempPulls[j].Cp, tempPulls[j].GetThisHeroCorrenctionCP(), tempPulls[j].SpecialOption);
            int cp = (int)(ratio * 10000);
            UData_Hero_Item item = MonoSave<UData_Hero>.main.AddHero(tempPulls[j].HeroIdx, cp, tempPulls[j].Grade, tempPulls[j].SpecialOption);
            item.isNew = true;
            // Saved heroes are flagged new and revealed in RandPos slot j, which must exist for
            // every pick. The reveals are staggered by 0.3 s: 0, 0.3 and 0.6 s in a three-hero
            // pull.
            prisonBreaken.RandPos[j].Show(item, j * 0.3f);
        }

        return true;
    }
    /// <summary>
    /// Collects every base hero whose ReleaseTeamLevel is at or below the team level; at team level
    /// 5, heroes released at levels 1 to 5 qualify.
    /// </summary>
    void SetRandHero()
    {
        findArray.Clear();
        int teamLevel = MonoSave<UData_Info>.main.GetTeamLevel();

        for (int i = 0; i < HeroBaseInfo.instance.Items.Count; ++i)
        {
            if (HeroBaseInfo.instance.Items[i].ReleaseTeamLevel <= teamLevel)
                findArray.Add(HeroBaseInfo.instance.Items[i].HeroIdx);
        }
    }

    /// <summary>
    /// Uniform pick from the pool built by SetRandHero.
    /// </summary>
    int GetPullRandHeroIdx()
    {
        return findArray[UnityEngine.Random.Range(0, findArray.Count)];
    }
    #endregion
}
