/*
 * One hero card in MyDeck's paged list, or an empty slot. SetHero draws the hero through hUGroup
 * with one number picked by the list's sort order, and marks a hero already in the battle deck.
 * The hero is drawn with sprites, which the list's mask does not clip, so Show and Hide turn the
 * figure on and off as MyDeck pages. A tap opens the hero's info; a drag hands the hero to DragDeck
 * to be dropped on a battle-deck slot. During a tutorial only the card LobbyTutorial points at may
 * be dragged, and none tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DeckItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Absolute slot index, page * 12 + column.
    /// </summary>
    public int aIdx;

    /// <summary>
    /// Null while the slot is empty.
    /// </summary>
    public UData_Hero_Item HeroData;

    [SerializeField] GameObject Gobj_Hero = null;
    [SerializeField] GameObject Gobj_InDeck = null;
    [SerializeField] Text Text_Value = null;
    [SerializeField] HUnitGroup hUGroup = null;

    bool isShow = true;
    bool isDrag = false;

    public void Init(Transform _parent, int _page, int _column)
    {
        transform.SetParent(_parent);
        transform.localScale = Vector3.one;
        aIdx = _page * 12 + _column;
    }

    public void Show()
    {
        isShow = true;
        if (HeroData != null)
            hUGroup.Show();
    }

    public void Hide()
    {
        isShow = false;
        hUGroup.Hide();
    }

    public void SetHero(UData_Hero_Item _HeroData, DeckOrderType _orderType)
    {
        HeroData = _HeroData;
        Gobj_Hero.SetActive(true);
        Gobj_InDeck.SetActive(_HeroData.IsBattleDeck());
        Text_Value.text = GetOrderToVal(_HeroData, _orderType).ToString();

        hUGroup.SetItem(_HeroData);
        hUGroup.SetTrans(1f, -0.68f);
        if (!isShow)
            hUGroup.Hide();
    }

    public void SetNone()
    {
        HeroData = null;
        Gobj_Hero.SetActive(false);
        hUGroup.Hide();
    }

    /// <summary>
    /// Level, HP or DPS for those orders, combat power for the others.
    /// </summary>
    int GetOrderToVal(UData_Hero_Item _HeroData, DeckOrderType _orderType)
    {
        switch (_orderType)
        {
            case DeckOrderType.Lv:
                return _HeroData.GetLevel();
            case DeckOrderType.Hp:
                return (int)_HeroData.GetState().GetHP(SpecialOption.None);
            case DeckOrderType.Att:
                return (int)_HeroData.GetState().GetDps(_HeroData.GetHeroIdx());
            default:
                return _HeroData.GetCp();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isDrag || HeroData == null) return;
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_Deck(this, 1)) return;

        MonoSingleton<HeroInfoManager>.instance.Open(HeroData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (HeroData == null) return;
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_Deck(this, 0)) return;

        isDrag = true;
        MonoSingleton<DragDeck>.instance.StartDrag(HeroData, eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDrag) return;
        MonoSingleton<DragDeck>.instance.Drag(eventData.position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDrag) return;
        isDrag = false;
        MonoSingleton<DragDeck>.instance.EndDrag(eventData.position);
    }
}
