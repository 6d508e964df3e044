/*
 * Builds the list of heroes taken into the current stage and returns how many there are. Early
 * stages get fixed heroes, and later ones take the player's battle-deck heroes with their list
 * index. The result is kept in a static list that other code reads after Ready.
 */
using System.Collections.Generic;

public static class Delivery
{
    public static List<DeliveryItem> heroDeliverys;

    public static int Ready()
    {
        // The stage check comes first, so any stage above 10 gets a single fixed hero 0 whatever
        // the chapter is.
        if (GameSetting.Now_StageIdx > 10)
        {
            heroDeliverys = new List<DeliveryItem>();
            heroDeliverys.Add(new DeliveryItem(new UData_Hero_Item(0, 10000, NewHeroGrade.Normal, SpecialOption.None), 0));
        }
        else if (GameSetting.Now_StageIdx <= 2 && GameSetting.Now_ChapterIdx == 0)
        {
            heroDeliverys = new List<DeliveryItem>();
            heroDeliverys.Add(new DeliveryItem(new UData_Hero_Item(0, 10000, NewHeroGrade.Normal, SpecialOption.None), 0));
        }
        else if (GameSetting.Now_StageIdx == 3 && GameSetting.Now_ChapterIdx == 0)
        {
            heroDeliverys = new List<DeliveryItem>();
            heroDeliverys.Add(new DeliveryItem(new UData_Hero_Item(0, 10000, NewHeroGrade.Normal, SpecialOption.None), 0));
            heroDeliverys.Add(new DeliveryItem(new UData_Hero_Item(1, 10000, NewHeroGrade.Normal, SpecialOption.None), 0));
            heroDeliverys.Add(new DeliveryItem(new UData_Hero_Item(2, 10000, NewHeroGrade.Normal, SpecialOption.None), 0));
        }
        else
        {
            heroDeliverys = new List<DeliveryItem>();
            // Keeps the position in UData_Hero.Items as Idx. The fixed heroes above all use Idx 0.
            for (int i = 0; i < UData_Hero.main.GetCount(); i++)
            {
                if (UData_Hero.main.Items[i].IsBattleDeck())
                    heroDeliverys.Add(new DeliveryItem(UData_Hero.main.Items[i], i));
            }
        }
        // A new list is assigned on every call, so earlier results are replaced.
        return heroDeliverys.Count;
    }
}

/// <summary>
/// Pairs a hero entry with an index.
/// </summary>
public struct DeliveryItem
{
    public int Idx;
    public UData_Hero_Item Item;

    public DeliveryItem(UData_Hero_Item _Item, int _idx)
    {
        Item = _Item;
        Idx = _idx;
    }
}
