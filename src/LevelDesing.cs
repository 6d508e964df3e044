/*
 * Holds the balance formulas: special-pull chances, stage clear rewards, gold drops, and the
 * combat power (CP) range a pull of each PrisonPullType can produce. The CP functions all start
 * from the per-level table in GetLevelToBaseCp and scale it by a ratio picked by pull type and by
 * whether a high roll is asked for. Everything is plain arithmetic on the arguments with no shared
 * state.
 */
using UnityEngine;

public static class LevelDesing{
    /// <summary>
    /// Pull types without a case get 0.05.
    /// </summary>
    public static float GetSpecailProbability(PrisonPullType _type){
        switch (_type)
        {
            case PrisonPullType.Free: return 0.03f;
            case PrisonPullType.Gold: return 0.07f;
            case PrisonPullType.Gem_0: return 0.2f;
            case PrisonPullType.Gem_1: return 0.2f;
            default: return 0.05f;
        }
    }

    /// <summary>
    /// Added on top of the ratio in RandomMaxCpPlus, lifting that ceiling by a further tenth of
    /// base CP.
    /// </summary>
    public const float SpecialCPBouncePoint  = 0.1f;


	/// <summary>
	/// _chapter counts from zero, so the first chapter weighs as 1; e.g. chapter 0, stage 3 gives
	/// 1*50 + 3*10 + 40 = 120.
	/// </summary>
	public static int GetClearReward(int _chapter, int _stage, float _cpr){
		int retReward = (_chapter+1) * 50 + _stage * 10 + 40;
		
		return retReward;
	}
    public static int GetClearRewardSub(int _chapter)
    {
        return 30;
    }

    /// <summary>
    /// Stages past 10 are scored as stage 1: chapter 2 stage 4 gives 3*17 + 20 + 35 = 106, while
    /// stage 12 of the same chapter gives 51 + 5 + 35 = 91.
    /// </summary>
    public static int GetStageDropGold(int _chapter, int _stage, float _cpr)
    {
        if (_stage > 10)
            _stage = 1;
        return (_chapter + 1) * 17 + _stage * 5 + 35;
    }
	
	/// <summary>
	/// Levels outside 1 to 21, including 0 and negatives, return 50, which is below level 1's 58.
	/// </summary>
	public static int GetLevelToBaseCp(int _lv){
		switch(_lv){
			case 1: return 58; 
			case 2: return 66; 
			case 3: return 82; 
			case 4: return 101; 
			case 5: return 120; 
			case 6: return 142; 
			case 7: return 166; 
			case 8: return 194;
			case 9: return 224;
			case 10: return 258;
			case 11: return 296;
			case 12: return 338;
			case 13: return 385;
			case 14: return 438;
			case 15: return 495;
			case 16: return 559;
			case 17: return 629;
			case 18: return 706;
			case 19: return 789;
			case 20: return 880;
			case 21: return 979;
				
			default: return 50;
		}
	}

	/// <summary>
	/// Multiplying by 1f and truncating returns the base CP unchanged.
	/// </summary>
	public static int GetLevelToPrisonCp(int _lv)
    {
		return (int)((GetLevelToBaseCp(_lv)*1f));
	}
    /// <summary>
    /// Scales CP by 1512/63000 = 0.024 and takes the square root; level 1 gives sqrt(58*0.024) =
    /// sqrt(1.392), about 1.18. Abs keeps a negative CP from producing NaN.
    /// </summary>
    public static float GetLevelToCPR(int _lv)
    {
        return Mathf.Sqrt(Mathf.Abs(1512f*GetLevelToPrisonCp(_lv)/63000f));
    }
    public static float GetCPToCPR(int _cp){
        return Mathf.Sqrt(Mathf.Abs(1512f*_cp/63000f));
    }
	
	/// <summary>
	/// Lower bound of a roll as a fraction of base CP, truncated by the cast; level 10 Gem_0 gives
	/// (int)(258*0.95) = 245, or (int)(258*1.05) = 270 when high. Types without a case keep 0.45.
	/// </summary>
	public static int RandomMinCp(int _lv, PrisonPullType _type, bool _isHigh = false){
		float ratio = 0.45f;
        if (_isHigh)
        {
            switch (_type)
            {
                case PrisonPullType.Free: ratio = 0.85f; break;
                case PrisonPullType.Gold: ratio = 0.85f; break;
                case PrisonPullType.Gem_0: ratio = 1.05f; break;
                case PrisonPullType.Gem_1: ratio = 1.05f; break;
            }
        }
        else
        {
            switch (_type)
            {
                case PrisonPullType.Free: ratio = 0.80f; break;
                case PrisonPullType.Gold: ratio = 0.80f; break;
                case PrisonPullType.Gem_0: ratio = 0.95f; break;
                case PrisonPullType.Gem_1: ratio = 0.95f; break;
            }
        }
		return (int)(GetLevelToBaseCp(_lv)*ratio);
	}
	
	/// <summary>
	/// Upper bound paired with RandomMinCp; level 10 Gold gives (int)(258*0.95) = 245 against a
	/// minimum of 206. Types without a case keep 1.0.
	/// </summary>
	public static int RandomMaxCp(int _lv, PrisonPullType _type, bool _isHigh = false){
		float ratio = 1f;
        if (_isHigh)
        {
            switch (_type)
            {
                case PrisonPullType.Free: ratio = 1f; break;
                case PrisonPullType.Gold: ratio = 1.05f; break;
                case PrisonPullType.Gem_0: ratio = 1.25f; break;
                case PrisonPullType.Gem_1: ratio = 1.25f; break;
            }
        }
        else
        {
            switch (_type)
            {
                case PrisonPullType.Free: ratio = 0.90f; break;
                case PrisonPullType.Gold: ratio = 0.95f; break;
                case PrisonPullType.Gem_0: ratio = 1.1f; break;
                case PrisonPullType.Gem_1: ratio = 1.1f; break;
            }
        }
		return (int)(GetLevelToBaseCp(_lv)*ratio);
	}

    /// <summary>
    /// Ceiling for an extra-strong roll, with no high/low split; level 10 Gem_0 gives
    /// (int)(258*(1.3+0.1)) = 361.
    /// </summary>
    public static int RandomMaxCpPlus(int _lv, PrisonPullType _type)
    {
        float ratio = 1f;
        switch (_type)
        {
            case PrisonPullType.Free: ratio = 1.15f; break;
            case PrisonPullType.Gold: ratio = 1.15f; break;
            case PrisonPullType.Gem_0: ratio = 1.3f; break;
            case PrisonPullType.Gem_1: ratio = 1.3f; break;
        }
        return (int)(GetLevelToBaseCp(_lv) * (ratio + SpecialCPBouncePoint));
    }

}
