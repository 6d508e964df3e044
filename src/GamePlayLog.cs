/*
 * The run's statistics: gold and gems picked up, kills by kind, prisoners freed, deaths, boxes
 * broken, secret zones found, the four gifts and the play time. GameManager resets them when a
 * stage starts and StopUI when it is retried, and SavePoint copies them out and back. Each Add
 * method counts and then calls the matching Set_ alert of ShotAlertManager, which shows the
 * running count and checks the stage's missions against it.
 */
using UnityEngine;

public static class GamePlayLog
{
    /// <summary>
    /// Chance that a kill or a broken box also drops a gift.
    /// </summary>
    public const float GiftDropRate = 0.01f;

    public static int Gold;
    public static int Gem;
    public static int KillMonster;
    public static int SkillKill;
    public static int TrapKill;
    public static int SavePrisoner;
    public static int DeadHero;
    public static int DeadPrisoner;
    public static int BreakBox;
    public static int FindSecretZone;

    /// <summary>
    /// Gifts by kind: book, doll, ceramics and four-leaf clover, the order GameManager.SaveData
    /// pays them in.
    /// </summary>
    public static int Gift_0;
    public static int Gift_1;
    public static int Gift_2;
    public static int Gift_3;

    /// <summary>
    /// Seconds of scaled time, added by GameManager every frame.
    /// </summary>
    public static float PlayTime;

    public static void Reset()
    {
        Gold = 0;
        Gem = 0;
        KillMonster = 0;
        SkillKill = 0;
        TrapKill = 0;
        SavePrisoner = 0;
        DeadHero = 0;
        DeadPrisoner = 0;
        BreakBox = 0;
        FindSecretZone = 0;
        Gift_0 = 0;
        Gift_1 = 0;
        Gift_2 = 0;
        Gift_3 = 0;
        PlayTime = 0f;
    }

    public static void AddCoin(int _count)
    {
        Gold += _count;
        MonoSingleton<ShotAlertManager>.instance.Set_Gold();
    }

    public static void AddBreakBox(int _count)
    {
        BreakBox += _count;
        MonoSingleton<ShotAlertManager>.instance.Set_BreakBox();
    }

    public static void AddFindSecreteZone(int _count)
    {
        FindSecretZone += _count;
        MonoSingleton<ShotAlertManager>.instance.Set_SecretZone();
    }

    public static void AddKillMonser()
    {
        KillMonster++;
        MonoSingleton<ShotAlertManager>.instance.Set_MonsterKill();
    }

    public static void AddSkillKill()
    {
        SkillKill++;
        MonoSingleton<ShotAlertManager>.instance.Set_SkillKill();
    }

    public static void AddTrapKill()
    {
        TrapKill++;
        MonoSingleton<ShotAlertManager>.instance.Set_TrapKill();
    }

    /// <summary>
    /// Heroes and plain prisoners alike count as freed.
    /// </summary>
    public static void AddSaveToPrisoner(SaveChar _char)
    {
        SavePrisoner++;
        MonoSingleton<ShotAlertManager>.instance.Set_Saved();
    }

    public static void AddDeadHero()
    {
        DeadHero++;
    }

    public static void AddDeadPrisoner()
    {
        DeadPrisoner++;
    }

    public static void GetGift(int _type)
    {
        switch (_type)
        {
            case 0: Gift_0++; break;
            case 1: Gift_1++; break;
            case 2: Gift_2++; break;
            case 3: Gift_3++; break;
        }
    }

    public static bool IsDropGift()
    {
        return Random.Range(0f, 1f) < GiftDropRate;
    }

    /// <summary>
    /// Play time as minutes and seconds, e.g. 125.7 s gives "02:05".
    /// </summary>
    public static string GetStringTime()
    {
        int sec = (int)PlayTime;
        return StringMaker.Append((sec / 60).ToString("00"), ":", (sec % 60).ToString("00"));
    }
}
