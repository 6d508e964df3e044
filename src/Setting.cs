/*
 * Holds game-wide tuning constants and a few mutable values: camera zoom limits, team and grid
 * sizes, item effects and per-skill bonus levels. The static item and skill fields start from
 * their *_Org constants or zero, and Init puts them back, so any change made to them during play
 * stays until Init runs. Setting_Pull holds pull prices, counts and odds along with a hero
 * sell-price formula.
 */
using UnityEngine;
using System;


public static class Setting {
	
	public static bool isLoginTry = false;

	public const bool Debug = false;
	public static int isDebug = 0; // ex) SHOW_HEROLIST 부분

	public const int MaxRelayGame = 2;

	public const string PrivacyURL = "https://sites.google.com/view/samplestudio/privacy-policy";
    public const string Facebook_Elrevel = "https://www.facebook.com/SampleStudio.mobile";
    public const string Twitter_Elrevel = "https://twitter.com/samplestudio_ja";
	public const string GoDownloadLink = "https://download.example/app";
	
	
	/// <summary>
	/// Subtracting the Unix epoch from UtcNow gives the elapsed span; the int cast drops fractions
	/// of a second.
	/// </summary>
	public static int EpochTime() // 1970년 이후 지난 초를 Int형으로 반환하는 함수
    {
        // 기준 시간 => Unix Time  1970년 01월 01일 00시 00분 (UTC 기준) 
        System.DateTime baseTime = new System.DateTime(1970, 1, 1);
        System.TimeSpan tmpTime = System.DateTime.UtcNow - baseTime;

        return (int)tmpTime.TotalSeconds;
    }

    public const int RelayGameMinumPercent = 15;
    public const int RelayGem_0 = 15;
    public const int RelayGem_1 = 30;

    public const int HeartChargeGem = 25;

    public const int AdRelayGamePercent = 50;

    /// <summary>
    /// Seconds: 12 hours is 43200 and 3 hours is 10800.
    /// </summary>
    public const double FreeContinuTime = 12 * 60 * 60;
    public const double FreeRewardTime = 3 * 60 * 60;

    /// <summary>
    /// Seconds as floats: 900, 1200 and 86400.
    /// </summary>
    public const float UnlimitHeartRecommendedDelay = 15*60;
    public const float GameStartBoostPackRecommendedDelay = 20*60;
    public const float BoostPackDayDelay = 24*60*60;
	
	
    public const float fixedUpdateTime = 0.2f;

    public const float ZIndex_Floor = 0;

    public const float CameraZoomMaximumValue = 0.5f;
    public const float CameraZoomThreshold = 0.08f;
    public const float CameraZoomSpeed = 1.5f;

    public const float CameraZoomSize = 10.6f;
    public const float CameraZoomSizeMin = -5f;
    public const float CameraZoomSizeMax = 7f;
    /// <summary>
    /// Map.Show overwrites this for fixed-camera rooms, and the min and max follow it: 10.6 gives a
    /// range of 5.6 to 17.6.
    /// </summary>
    public static float nowZoomSize = 10.6f;
    public static float nowZoomSizeMin{
		get{
			return nowZoomSize+CameraZoomSizeMin;
		}
	}
    public static float nowZoomSizeMax{
		get{
			return nowZoomSize+CameraZoomSizeMax;
		}
	}


	/// <summary>
	/// MaxSnapHero is a literal equal to SnapHeroCount times SnapCount, 12 × 11 = 132, so changing
	/// either count means updating it by hand.
	/// </summary>
	public const int SnapHeroCount = 12;
	public const int SnapCount = 11;
	public const int MaxSnapHero = 132;

    public const int MaxBattleDeckCount = 8;
	public const int MaxTroop = 4; // 부대 개수
	public const int MaxTroopInChar = 10; // 부대 당 몬스터 개수
	public const int MaxHeroChar = 30;	// 챕터당 몬스터수
	
	public const int MinLevel = 1;
	public const int MaxLevel = 99;
	public const float LevelIncrementPercent = 0.1f;
	
	public const int MaxTileX = 22;
	public const int MaxTileY = 22;
	
	public const float RangeCorrection = -0.05f;   // 몬스터 공격종료시 거리 및 시작시 거리보정치
	
	public const int StatusChangeLength = 10;	// WA_character 에서 사용.
	
	public const float PoisonInterval = 1f;
	
	
	public const string languagePP = "language";
	public static LanguageType nowLanguage;
	
	
	public const float UpState_Rare = 0.15f;	// 1 * (100*UpState) * UpState_Rare
	public const float UpState_Unique = 0.25f;
	public const float UpState_Legend = 0.4f;

	public const float CriticalDmg = 0.2f;		// 1 * (100*CriticalLV) * CriticalDmg
	
	
	public const float MaxSpeed = 6;		// 한타일을 이동하는 최대 시간
	
	
	public const float Item_HeartHeal_Org = 0.12f;
	/// <summary>
	/// Set from Item_HeartHeal_Org by Init, like Item_Force_Value and Item_Shield below.
	/// </summary>
	public static float Item_HeartHeal;	// 아이템 사용시 캐릭 마지막으로 공격당한 시점으로 부터 3초뒤부터 채워짐
	
	public const float Item_Force_Size = 0.3f;
	public const float Item_Force_Scale = 0.1f;
	
	public const float Item_Force_Value_Org = 1.3f;
	public static float Item_Force_Value;	// 강화된 피해값
	public const float Item_Force_DwellTime = 20f;
	
	public const float Item_MoveSpeed_Value = 1.5f;
	public const float Item_MoveSpeed_DwellTime = 15f;

	public const float Item_Shield_DwellTime = 40f;
	public const int Item_Shield_Org = 5;
	public static int Item_Shield;	// Value 회번 방패막
	
	
	public const float Spacial_DeadHeal_Area = 2.2f;	// 포탈 타레 선포시 등장시 모두에게 힐해주는 단위 2.2f
	

	
	
	
	public static int Skill_AddLV_Meteor = 0;		// 단일 피해, 스킬 3레벨 때마다 데미지 증가 삭제, poliNav,Projectile
	public static int Skill_AddLV_Arrow = 0;		// EffectLocalTrigger , WA_SkillArrow
	public static int Skill_AddLV_Heal = 0;		// 광역 힐 : 현재 13% 체력 회복
	public static int Skill_AddLV_Summon = 0;	// 광역 피해 : 현재 캐릭 ATK 1.3배
	public static int Skill_AddLV_Ice = 0;		// 광역 1.5초 기절
	public static int Skill_AddLV_Teleport = 0;	// 광역 피해 ATK 1.0배
	public static int Skill_AddLV_Bomb = 0;		// 광역 피해 ATK 1.0배
	
	
	public const int MaxItemLevel = 20;
	
	
	public const int BasePickItemPrice = 10;
	public const int PickItemPriceMutiy = 50;
	public const int MaxPickItemPrice = 900;
	public const int PickItemPriceGem = 10;
	
	
	
	/// <summary>
	/// Restores item values to their *_Org constants and every skill bonus level to zero; these
	/// statics otherwise keep their values for the life of the app.
	/// </summary>
	public static void Init(){
		Item_HeartHeal = Item_HeartHeal_Org;
		Item_Force_Value = Item_Force_Value_Org;
		Item_Shield = Item_Shield_Org;
		
		Skill_AddLV_Meteor = 0;
		Skill_AddLV_Arrow = 0;
		Skill_AddLV_Heal = 0;
		Skill_AddLV_Summon = 0;
		Skill_AddLV_Ice = 0;
		Skill_AddLV_Teleport = 0;
		Skill_AddLV_Bomb = 0;
	}
	
}


/// <summary>
/// Prices, counts, rarity bounds and potential thresholds for the four prison pull slots, plus the
/// price a hero sells for.
/// </summary>
public static class Setting_Pull {


    public const float FreePull_Recharge_Time = 3000f;     // 충전소요 시간
    public const int FreePull_MaxCount = 1;                 // FreePull 최대충전량 한번


    public const int Prison_2_Price = 50;

    /// <summary>
    /// Rises by 200 per team level above 1, so level 1 costs 300 and level 4 costs 900; it reads
    /// MonoSave&lt;UData_Info&gt;.main on every access, so user data must be loaded first.
    /// </summary>
    public static int Prison_1_Price
    {
        get
        {
            return 300 + ((MonoSave<UData_Info>.main.GetTeamLevel() - 1) * 200);
        }
    }
    public const int Prison_3_Price = 140;

    public const int Prison_0_count = 1;
    public const int Prison_1_count = 1;
    public const int Prison_2_count = 1;
    public const int Prison_3_count = 3;


    public const int Prison_0_minHigh = 0;
    public const int Prison_1_minHigh = 0;
    public const int Prison_2_minHigh = 0;

    // 최대 최소는 1 차이로 고정
    public static int Prison_3_minHigh
    {
        get
        {
            if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                return 1;
            else
                return 0;
        }
    }
    public const int Prison_0_maxHigh = 1;
    public const int Prison_1_maxHigh = 1;
    public const int Prison_2_maxHigh = 1;
    public const int Prison_3_maxHigh = 2;

    /// <summary>
    /// These thresholds rise in order within each slot, 0.67, 0.95 and 0.999 here.
    /// </summary>
    public const float Prison_0_Poten_0 = 0.670f;
    public const float Prison_0_Poten_1 = 0.950f;
    public const float Prison_0_Poten_2 = 0.999f;

    public const float Prison_2_Poten_0 = 0.00f;
    public const float Prison_2_Poten_1 = 0.75f;
    public const float Prison_2_Poten_2 = 0.965f;


    /// <summary>
    /// Example: cp 200, per 5, Unique gives 200*0.9*3 + 200*5*0.1 = 540 + 100 = 640; grades without
    /// a case keep ratio 1.
    /// </summary>
    public static int GetHeroSellPrice(int _cp, int _per, NewHeroGrade _grade)
    {
        float ratio = 1f;
        switch (_grade)
        {
            case NewHeroGrade.Normal: ratio = 1f; break;
            case NewHeroGrade.Special: ratio = 1.2f; break;
            case NewHeroGrade.Unique: ratio = 3f; break;
            case NewHeroGrade.Legend: ratio = 9f; break;
        }
        return (int)((_cp * 0.9f * ratio) + (_cp * _per * 0.1f));
    }
}
