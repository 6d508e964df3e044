/*
 * Holds per-option level tables set in the inspector and serves them through a singleton that
 * survives scene loads. Each OptionInfo turns a level into a value, levelTerm × level, and puts
 * that number into a text template. OptionData finds an option by its type.
 */
using UnityEngine;

[System.Serializable]
public struct OptionInfo
{
    public OptionType Type;

    public int maxLevel;

    public float levelTerm;

    public float OptionValuePerLevel;

    public string GetOptionDescript(int _lv)
    {
        string str = LoadTextData.HeroOption[(int)Type];
        // Every '#' in the template becomes levelTerm × level, so a term of 5 at level 3 shows
        // "15".
        return str.Replace("#", (levelTerm * _lv).ToString());
    }

    public float GetLvToValue(int _lv)
    {
        // Levels above maxLevel are clamped to it and logged as an error.
        if (_lv > maxLevel)
        {
            _lv = maxLevel;
            Debug.LogError(Type.ToString()+" 최대수치가 넘음");
        }

        // A_Range, B_MSpd and I_Shield return the raw product, and all other types are scaled by
        // 0.01, so a term of 5 at level 3 gives 0.15.
        switch (Type)
        {
            case OptionType.A_Range:
            case OptionType.B_MSpd:
            case OptionType.I_Shield:
                return (levelTerm * _lv);
            default:
                return (levelTerm * _lv) * 0.01f;
        }
    }
}

public class OptionData : MonoBehaviour
{
	[HideInInspector]
	public int count = 0;
    public OptionInfo[] Items;
    public static OptionData instance = null;

    void Awake()
    {
        // A later copy destroys only its own component, not its GameObject.
        if (instance != null)
        {
            Destroy(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);

        // count is read once in Awake.
        count = Items.Length;
    }

	public OptionInfo GetOpInfo(OptionType _option)
	{
        for(int i = 0; i < count; ++i)
        {
            if (Items[i].Type == _option)
                return Items[i];
        }

        // An unknown type falls back to the first entry, so Items must not be empty.
        Debug.Log("해당하는 옵션이 없음");
		return Items[0];
	}

    /// <summary>
    /// Rare gives 2, Hero 3 and Legend 4, and every other grade gives 1.
    /// </summary>
    public static int GetGradeToMaxCount(HeroGrade _grade)
    {
        switch (_grade)
        {
            case HeroGrade.Rare:
                return 2;
            case HeroGrade.Hero:
                return 3;
            case HeroGrade.Legend:
                return 4;
            default:
                return 1;
        }
    }
}
