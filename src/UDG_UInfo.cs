/*
 * The endless dungeon run's purse and upgrades: souls to spend, the score, the gold and gems won,
 * the floors jumped, the squad's size limit, the upgrade levels and the three usable items. Init
 * starts a run from nothing. Souls are spent on upgrades (each level dearer than the last, up to
 * the caps the shop shows), on items and heroes (dearer on deeper floors) and on slot spins; gold
 * and gems won are paid to the player at once. Monster power grows 5% a floor (GetFloorToCTR),
 * and a kill's souls and score grow 10% a floor.
 */
using UnityEngine;

public class UDG_UInfo : MonoSingleton<UDG_UInfo>
{
    public const int MaxItem_Heart = 5;
    public const int MaxItem_Shield = 3;
    public const int MaxItem_Force = 3;
    /// <summary>
    /// Gems a run can win from the slots.
    /// </summary>
    public const int MaxGem = 30;

    /// <summary>
    /// Price of the first level and the highest level of each upgrade, in UDG_UpgradeType order;
    /// the hero count's cap is the squad size itself.
    /// </summary>
    static readonly int[] UpgradePrice = { 50, 50, 80, 30, 60, 500, 200 };
    static readonly int[] UpgradeMax = { 50, 50, 30, 100, 25, 2, 20 };

    public int NowSoul;
    public int NowPoint;
    public int Get_Gold;
    public int Get_Gem;
    /// <summary>
    /// Floors jumped, in tens.
    /// </summary>
    public int JumpingCount;
    public int MaxHero;

    // Upgrade levels: attack and hp +5% each, skill power +10%, score +1%, souls +7%, one more
    // skill slot.
    public int HeroAtt;
    public int HeroHp;
    public int SkillLevel;
    public int ScoreBonus;
    public int SoulBonus;
    public int SkillBlank;

    public int Item_Force;
    public int Item_Heart;
    public int Item_Shield;

    /// <summary>
    /// The squad size the run started with, from which the hero count upgrade counts its levels.
    /// </summary>
    private int startMaxHero;

    public override void Init()
    {
        NowSoul = 0;
        NowPoint = 0;
        Get_Gold = 0;
        Get_Gem = 0;
        JumpingCount = 0;

        HeroAtt = 0;
        HeroHp = 0;
        SkillLevel = 0;
        ScoreBonus = 0;
        SoulBonus = 0;
        SkillBlank = 0;

        Item_Force = 0;
        Item_Heart = 0;
        Item_Shield = 0;

        startMaxHero = GameSetting.StartHeroCount;
        MaxHero = startMaxHero;
    }

    /// <summary>
    /// Monster power of a floor: 1 on the first and 5% more for each floor cleared.
    /// </summary>
    public static float GetFloorToCTR(int _floor)
    {
        return 1f + _floor * 0.05f;
    }

    /// <summary>
    /// A value of the first floor on the floor being played, 10% more a floor cleared: soul prices
    /// and what a kill gives.
    /// </summary>
    public static int GetFloorValue(int _value)
    {
        return _value * (10 + GameSetting.Now_UDG_Floor) / 10;
    }

    /// <summary>
    /// Price of a slot spin after _continueCount spins: 100, 200, 300 souls on the first floor.
    /// </summary>
    public static int GetNeedSoul(int _continueCount)
    {
        return GetFloorValue(100 * (_continueCount + 1));
    }

    public void GainSoul(int _soul)
    {
        NowSoul += _soul;
        MonoSingleton<UDG_UI>.instance.Change_Soul();
    }

    /// <summary>
    /// False, with nothing taken, when the souls do not cover the cost.
    /// </summary>
    public bool SpendSoul(int _cost)
    {
        if (NowSoul < _cost)
            return false;

        NowSoul -= _cost;
        MonoSingleton<UDG_UI>.instance.Change_Soul();
        return true;
    }

    public int GetItemPrice(UDG_SlotItemType _type)
    {
        int price = 0;
        switch (_type)
        {
            case UDG_SlotItemType.Item_Heart: price = 150; break;
            case UDG_SlotItemType.Item_Shield: price = 100; break;
            case UDG_SlotItemType.Item_Force: price = 100; break;
            case UDG_SlotItemType.Hero: price = 300; break;
        }
        return GetFloorValue(price);
    }

    /// <summary>
    /// The skills are full when every open skill slot holds one; gold and gems when the run has won
    /// its most.
    /// </summary>
    public bool isFull(UDG_SlotItemType _type)
    {
        switch (_type)
        {
            case UDG_SlotItemType.S_ArrowRain:
            case UDG_SlotItemType.S_Bomb:
            case UDG_SlotItemType.S_Heal:
            case UDG_SlotItemType.S_Ice:
            case UDG_SlotItemType.S_Meteo:
            case UDG_SlotItemType.S_Mummy:
            case UDG_SlotItemType.S_Teleport:
                return !MonoSingleton<SkillsManager>.instance.isSkillEmpty();
            case UDG_SlotItemType.Item_Heart: return Item_Heart >= MaxItem_Heart;
            case UDG_SlotItemType.Item_Shield: return Item_Shield >= MaxItem_Shield;
            case UDG_SlotItemType.Item_Force: return Item_Force >= MaxItem_Force;
            case UDG_SlotItemType.Hero: return MonoSingleton<HeroManager>.instance.AllCount() >= MaxHero;
            case UDG_SlotItemType.Gold:
            case UDG_SlotItemType.Gold_10:
                return Get_Gold >= GetMaxGold();
            case UDG_SlotItemType.Gem_3:
            case UDG_SlotItemType.Gem_6:
            case UDG_SlotItemType.Gem_30:
                return Get_Gem >= MaxGem;
        }
        return false;
    }

    /// <summary>
    /// Gives a prize or a purchase. _value is the amount of gold, gems or souls, or for a hero its
    /// index in Delivery.heroDeliverys; the hero joins at the squad's middle.
    /// </summary>
    public void GetItem(UDG_SlotItemType _type, int _value)
    {
        switch (_type)
        {
            case UDG_SlotItemType.S_ArrowRain: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.ArrowRain); break;
            case UDG_SlotItemType.S_Bomb: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.Bomb); break;
            case UDG_SlotItemType.S_Heal: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.Heal); break;
            case UDG_SlotItemType.S_Ice: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.Ice); break;
            case UDG_SlotItemType.S_Meteo: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.Meteor); break;
            case UDG_SlotItemType.S_Mummy: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.Summon); break;
            case UDG_SlotItemType.S_Teleport: MonoSingleton<SkillsManager>.instance.AddSkill(SkillName.Teleporting); break;
            case UDG_SlotItemType.Item_Heart: Item_Heart++; break;
            case UDG_SlotItemType.Item_Shield: Item_Shield++; break;
            case UDG_SlotItemType.Item_Force: Item_Force++; break;
            case UDG_SlotItemType.Gold:
            case UDG_SlotItemType.Gold_10:
                Get_Gold += _value;
                MonoSave<UData_Info>.main.GainGold(_value);
                break;
            case UDG_SlotItemType.Gem_3:
            case UDG_SlotItemType.Gem_6:
            case UDG_SlotItemType.Gem_30:
                Get_Gem += _value;
                MonoSave<UData_Info>.main.GainGem(_value, GemLogType.Unlimited_Reward);
                break;
            case UDG_SlotItemType.Soule_50:
            case UDG_SlotItemType.Soul_Plus:
            case UDG_SlotItemType.Soul_Good:
            case UDG_SlotItemType.Soul_Super:
                NowSoul += _value;
                break;
            case UDG_SlotItemType.Hero:
                DeliveryItem hero = Delivery.heroDeliverys[_value];
                MonoSingleton<HeroManager>.instance.AddHero(hero.Item.GetHeroIdx(), MonoSingleton<HeroManager>.instance.GetMeanHeroPosition(),
                    false, hero.Item.GetLevel(), 0, _value, hero.Item);
                break;
        }
        MonoSingleton<UDG_UI>.instance.Reset();
    }

    /// <summary>
    /// The most gold a run can win from the slots: 500 and 50 more a floor.
    /// </summary>
    public int GetMaxGold()
    {
        return 500 + 50 * GameSetting.Now_UDG_Floor;
    }

    private int GetLevel(UDG_UpgradeType _type)
    {
        switch (_type)
        {
            case UDG_UpgradeType.Up_HeroAtt: return HeroAtt;
            case UDG_UpgradeType.Up_HeroHp: return HeroHp;
            case UDG_UpgradeType.Up_SkillLevel: return SkillLevel;
            case UDG_UpgradeType.Up_ScoreBonus: return ScoreBonus;
            case UDG_UpgradeType.Up_SoulBonus: return SoulBonus;
            case UDG_UpgradeType.Up_SkillBlank: return SkillBlank;
            default: return MaxHero - startMaxHero;
        }
    }

    /// <summary>
    /// Each level costs the first level's price once more: 50, 100, 150 souls for attack.
    /// </summary>
    public int GetUpgradePrice(UDG_UpgradeType _type)
    {
        return UpgradePrice[(int)_type] * (GetLevel(_type) + 1);
    }

    public bool IsMaxLevel(UDG_UpgradeType _type)
    {
        if (_type == UDG_UpgradeType.Up_HeroCount)
            return MaxHero >= UpgradeMax[(int)_type];

        return GetLevel(_type) >= UpgradeMax[(int)_type];
    }

    /// <summary>
    /// Buys one level, false when it is at its cap or unaffordable. Attack and hp are put on the
    /// squad at once, and a skill slot is opened; the other levels are read where they apply.
    /// </summary>
    public bool Upgrade(UDG_UpgradeType _type)
    {
        if (IsMaxLevel(_type) || !SpendSoul(GetUpgradePrice(_type)))
            return false;

        HeroManager heroes = MonoSingleton<HeroManager>.instance;
        switch (_type)
        {
            case UDG_UpgradeType.Up_HeroAtt:
                HeroAtt++;
                for (int i = 0; i < heroes.AllCount(); i++) heroes.GetHero(i).go_State.SetUpGrade_Att();
                break;
            case UDG_UpgradeType.Up_HeroHp:
                HeroHp++;
                for (int i = 0; i < heroes.AllCount(); i++) heroes.GetHero(i).go_State.SetUpGrade_Hp();
                break;
            case UDG_UpgradeType.Up_SkillLevel: SkillLevel++; break;
            case UDG_UpgradeType.Up_ScoreBonus: ScoreBonus++; break;
            case UDG_UpgradeType.Up_SoulBonus: SoulBonus++; break;
            case UDG_UpgradeType.Up_SkillBlank:
                SkillBlank++;
                MonoSingleton<SkillsManager>.instance.SetSkillBlank(SkillsManager.BaseCount + SkillBlank);
                break;
            case UDG_UpgradeType.Up_HeroCount:
                MaxHero++;
                MonoSingleton<UDG_UI>.instance.Change_Hero();
                break;
        }
        return true;
    }
}
