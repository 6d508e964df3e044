/*
 * The hero card being dragged from MyDeck onto BattleDeck. StartDrag draws the hero at the pointer
 * and has BattleDeck place its slots' drop areas. While the card moves, the first slot under it
 * previews the hero through OverlayHero and the slot it leaves goes back through BackOverlayHero.
 * Dropping on a slot hands the hero to it with ChangeHero, which re-sorts both decks. A deck holds
 * one of each hero, so while it already holds the dragged hero's kind (isSeamDeak) only that slot
 * takes the drop, swapping the two.
 */
using UnityEngine;

public class DragDeck : MonoSingleton<DragDeck>
{
    /// <summary>
    /// True while the battle deck already holds a hero of the dragged hero's index.
    /// </summary>
    public bool isSeamDeak = false;

    [SerializeField] HUnitGroup hUGroup = null;

    UData_Hero_Item HeroData;
    BattleDeckItem overItem;

    public int GetHeroIdx()
    {
        return HeroData.GetHeroIdx();
    }

    public void StartDrag(UData_Hero_Item _HeroData, Vector2 _screenPos)
    {
        HeroData = _HeroData;
        overItem = null;

        isSeamDeak = false;
        BattleDeckItem[] _items = MonoSingleton<BattleDeck>.instance.Items;
        for (int i = 0; i < _items.Length; i++)
        {
            if (_items[i].State == BattleDeckItem.BDeckState.Have && _items[i].HeroData.GetHeroIdx() == _HeroData.GetHeroIdx())
                isSeamDeak = true;
        }
        MonoSingleton<BattleDeck>.instance.SetCollider();

        hUGroup.SetItem(_HeroData);
        hUGroup.SetTrans(1f, -0.68f);
        Drag(_screenPos);
    }

    public void Drag(Vector2 _screenPos)
    {
        Vector2 _pos = Camera.main.ScreenToWorldPoint(_screenPos);
        transform.position = new Vector3(_pos.x, _pos.y, 0);

        BattleDeckItem _over = null;
        BattleDeckItem[] _items = MonoSingleton<BattleDeck>.instance.Items;
        for (int i = 0; i < _items.Length && _over == null; i++)
        {
            if (_items[i].IsOverlap(_pos))
                _over = _items[i];
        }

        if (_over == overItem) return;
        if (overItem != null) overItem.BackOverlayHero();
        if (_over != null) _over.OverlayHero(HeroData);
        overItem = _over;
    }

    public void EndDrag(Vector2 _screenPos)
    {
        Drag(_screenPos);
        hUGroup.Hide();

        if (overItem != null)
        {
            // The slot is redrawn first, so a tutorial slot that refuses the hero does not keep the
            // preview.
            overItem.BackOverlayHero();
            overItem.ChangeHero(HeroData);
        }
        overItem = null;
        isSeamDeak = false;
    }
}
