/*
 * One battle-deck slot in the lobby, which is always in one of three states: hidden, blank, or
 * holding a hero. SetHero draws the hero through hUGroup and shows one number, picked by the
 * deck's sort order. OverlayHero previews a dragged hero over the slot with a green or red
 * comparison, and BackOverlayHero redraws the slot from its State afterwards. Dragging a held hero
 * far enough fades and shrinks it; if it is released in that state, the hero leaves the deck and
 * BattleDeck and MyDeck re-sort. IsOverlap tests points against bounds that SetColliderPos caches,
 * so those bounds stay stale until SetColliderPos runs again after the slot moves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleDeckItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public int Idx;

    public UData_Hero_Item HeroData;
    /// <summary>
    /// Only Have lets clicks and drags through, and BackOverlayHero uses this value to pick which
    /// of SetBlank, SetHero or Hide to replay.
    /// </summary>
    public BDeckState State;

    /// <summary>
    /// World-space corners of the drop area, written only by SetColliderPos and read by IsOverlap.
    /// </summary>
    public Vector2 maxPos;
    public Vector2 minPos;

    [SerializeField] GameObject thisGobj = null;
    [SerializeField] RectTransform thisRect = null;
    [SerializeField] RectTransform Rect_Top = null;
    [SerializeField] Text Text_Cp = null;
    [SerializeField] GameObject Gobj_Hero = null;
    [SerializeField] Image Image_Hero = null;
    [SerializeField] Transform Content = null;
    [SerializeField] CanvasGroup canvasGroup = null;
    [SerializeField] Sprite blankImage = null;
    [SerializeField] HUnitGroup hUGroup = null;
    [SerializeField] Image Image_Icon = null;
    [SerializeField] Sprite[] Sprite_Icons = null;

    Vector2 prevDragPos;
    bool isOut = false; // mouse점의 위치가 배틀덱커버의 윗부분인가?.
    /// <summary>
    /// OnPointerClick clears and consumes this flag, so a drag that went out once does not also
    /// open the hero info when it ends.
    /// </summary>
    bool isOnceOut = false; // 한 번이라도 isOut 상태였나?. ( Protect점프 용 플래그 )

    /// <summary>
    /// Size the units go back to after a drag shrinks them to 70% of it.
    /// </summary>
    public float hSize = 1f;

    /// <summary>
    /// The -0.68 offset is the same one SetHero passes to hUGroup.SetTrans.
    /// </summary>
    public Vector3 getPos
    {
        get { return new Vector3(transform.position.x, transform.position.y - 0.68f, 0); }
    }

    /// <summary>
    /// Resetting Content scale undoes the 1.15 enlargement from OverlayHero. Image_Hero is turned
    /// off because hUGroup draws the hero; that image only carries the blank sprite.
    /// </summary>
    public void SetHero(UData_Hero_Item _HeroData, DeckOrderType _orderType)
    {
        Content.localScale = Vector3.one;

        State = BDeckState.Have;
        thisGobj.SetActive(true);
        Rect_Top.gameObject.SetActive(true);
        HeroData = _HeroData;
        SetTitleValue(_HeroData, _orderType);
        Gobj_Hero.SetActive(true);

        hUGroup.SetItem(_HeroData);
        hUGroup.SetTrans(hSize, -0.68f);
        Image_Hero.enabled = false;
    }

    /// <summary>
    /// Icon index 3 is used for Lv, 2 for Hp, 1 for Att and 0 for any other order (CP). The value
    /// is returned so OverlayHero can compare it.
    /// </summary>
    int SetTitleValue(UData_Hero_Item _HeroData, DeckOrderType _orderType)
    {
        int val = GetOrderToVal(_HeroData, _orderType);

        switch (_orderType)
        {
            case DeckOrderType.Lv:
                Image_Icon.sprite = Sprite_Icons[3];
                break;
            case DeckOrderType.Hp:
                Image_Icon.sprite = Sprite_Icons[2];
                break;
            case DeckOrderType.Att:
                Image_Icon.sprite = Sprite_Icons[1];
                break;
            default:
                Image_Icon.sprite = Sprite_Icons[0];
                break;
        }

        SetValue(val);
        return val;
    }

    /// <summary>
    /// HP and DPS come back as floats and are truncated to int, so an HP of 812.9 shows as 812.
    /// </summary>
    int GetOrderToVal(UData_Hero_Item _HeroData, DeckOrderType _orderType)
    {
        int val = 0;
        switch (_orderType)
        {
            case DeckOrderType.Lv:
                val = _HeroData.GetLevel();
                break;
            case DeckOrderType.Hp:
                val = (int)_HeroData.GetState().GetHP(SpecialOption.None);
                break;
            case DeckOrderType.Att:
                val = (int)_HeroData.GetState().GetDps(_HeroData.GetHeroIdx());
                break;
            default:
                val = _HeroData.GetCp();
                break;
        }

        return val;
    }

    /// <summary>
    /// Also stores the size in hSize, so OnEndDrag and the end of an out-drag restore to it.
    /// </summary>
    public void SetSize(float _size)
    {
        hSize = _size;
        hUGroup.SetSize(_size);
    }

    /// <summary>
    /// During the DeckItem_Drag tutorial an occupied slot refuses the new hero, so only an empty
    /// slot accepts it. Otherwise the old hero's deck flag is cleared and the new hero's flag set
    /// before the slot redraws and both decks re-sort.
    /// </summary>
    public void ChangeHero(UData_Hero_Item _HeroData)
    {
        if (State == BDeckState.Have)
        {
            if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn &&
                MonoSingleton<LobbyTutorial>.instance.GetNowType() == TutorialType.DeckItem_Drag)
                return;

            HeroData.SetBattleDeck(false);
        }

        _HeroData.SetBattleDeck(true);

        SetHero(_HeroData, MyDeck.orderType);
        MonoSingleton<BattleDeck>.instance.MaintainOrder();
        MonoSingleton<MyDeck>.instance.SetOrder();

        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn &&
            MonoSingleton<LobbyTutorial>.instance.GetNowType() == TutorialType.DeckItem_Drag)
        {
            MonoSingleton<LobbyTutorial>.instance.SetCompleteTutorial(1);
            MonoSingleton<LobbyTutorial>.instance.CompleteAction();
            return;
        }
    }

    /// <summary>
    /// The canvas group alone does not fade the hero units, so hUGroup receives the same alpha.
    /// </summary>
    public void SetAlpha(float _a)
    {
        canvasGroup.alpha = _a;
        hUGroup.SetColor(_a);
    }

    /// <summary>
    /// Shifts the number by its digit count: 4 or more digits sit at x -7, 3 digits at 0, fewer at
    /// +7. For example, 1250 goes to -7 and 85 goes to 7. The fixed color replaces any green or red
    /// that CompareCp left behind.
    /// </summary>
    void SetValue(int cp)
    {
        if (cp >= 1000)
            Rect_Top.anchoredPosition = new Vector2(-7, 0);
        else if (cp >= 100)
            Rect_Top.anchoredPosition = new Vector2(0, 0);
        else
            Rect_Top.anchoredPosition = new Vector2(7, 0);

        Text_Cp.text = cp.ToString();
        Text_Cp.color = new Color(0f, 1f, 0.972549f);
    }

    /// <summary>
    /// Dropping HeroData here means later overlays compare against 0.
    /// </summary>
    public void Hide()
    {
        State = BDeckState.Hide;
        thisGobj.SetActive(false);
        HeroData = null;
        hUGroup.Hide();
    }

    /// <summary>
    /// Blank slots show the blank sprite through Image_Hero, hide the top value, and clear the
    /// units.
    /// </summary>
    public void SetBlank()
    {
        Content.localScale = Vector3.one;

        State = BDeckState.Blank;
        thisGobj.SetActive(true);
        HeroData = null;
        Rect_Top.gameObject.SetActive(false);
        Gobj_Hero.SetActive(true);
        Image_Hero.sprite = blankImage;
        Image_Hero.enabled = true;

        hUGroup.Hide();
    }

    /// <summary>
    /// Shows the dragged hero's value in the top bar, enlarges the slot, and hides the current
    /// hero. State and HeroData are left as they are, so BackOverlayHero can restore the slot. For
    /// example, a dragged Att of 500 over a held Att of 620 turns red.
    /// </summary>
    public void OverlayHero(UData_Hero_Item _HeroData)
    {
        if (State == BDeckState.Hide) return;
        Content.localScale = new Vector3(1.15f, 1.15f, 1f);
        if(HeroData == null)
            CompareCp(SetTitleValue(_HeroData, MyDeck.orderType), 0);
        else
            CompareCp(SetTitleValue(_HeroData, MyDeck.orderType), GetOrderToVal(HeroData, MyDeck.orderType));
        Rect_Top.gameObject.SetActive(true);
        Gobj_Hero.SetActive(false);
    }

    /// <summary>
    /// Green when the dragged value is at least the current one, red otherwise. An empty slot is
    /// always green.
    /// </summary>
    void CompareCp(int _cp, int _cVal)
    {
        if (HeroData == null)
        {
            Text_Cp.color = Color.green;
            return;
        }

        if (_cVal <= _cp)
            Text_Cp.color = Color.green;
        else
            Text_Cp.color = Color.red;
    }

    /// <summary>
    /// SetHero and SetBlank both reset Content scale, which removes the overlay enlargement.
    /// </summary>
    public void BackOverlayHero()
    {
        if (State == BDeckState.Blank)
            SetBlank();
        else if (State == BDeckState.Have)
            SetHero(HeroData, MyDeck.orderType);
        else if (State == BDeckState.Hide)
            Hide();
    }

    /// <summary>
    /// While isSeamDeak is set, a slot only counts if it holds the same hero index as the dragged
    /// one. The bounds test is inclusive on every edge.
    /// </summary>
    public bool IsOverlap(Vector2 _pos)
    {
        if (State == BDeckState.Hide)
            return false;

        if (MonoSingleton<DragDeck>.instance.isSeamDeak)
        {
            if (HeroData == null)
                return false;

            if (HeroData.GetHeroIdx() != MonoSingleton<DragDeck>.instance.GetHeroIdx())
                return false;
        }

        if (maxPos.x >= _pos.x && maxPos.y >= _pos.y &&
            minPos.x <= _pos.x && minPos.y <= _pos.y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Works in screen space: the centre is offset by half the rect's width and height, then both
    /// corners are turned back into world points. The box reaches 0.95 of the height below the
    /// centre but only 0.5 above. For example, sizeDelta 100x120 at screen (300,500) gives a max of
    /// (350,560) and a min of (250,386).
    /// </summary>
    public void SetColliderPos()
    {
        Vector2 pos = Camera.main.WorldToScreenPoint(transform.position);
        maxPos = Camera.main.ScreenToWorldPoint(new Vector2(pos.x + thisRect.sizeDelta.x * 0.5f, pos.y + thisRect.sizeDelta.y * 0.5f));
        minPos = Camera.main.ScreenToWorldPoint(new Vector2(pos.x - thisRect.sizeDelta.x * 0.5f, pos.y - thisRect.sizeDelta.y * 0.95f));
        // 0.95f는 그대로 둡니다. 짤림 방지.
    }

    public enum BDeckState
    {
        Hide, Blank, Have
    }

    /// <summary>
    /// Tutorial gate mode 0 is for taps; drags use mode 1.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_BattleDeck(this, 0)) return;

        if (State != BDeckState.Have) return;

        // 터치인식 버그패치.
        if (isOnceOut) { isOnceOut = false; return; }

        MonoSingleton<HeroInfoManager>.instance.Open(HeroData);
        MonoSingleton<LobbyTutorial>.instance.CompleteAction();
    }

    /// <summary>
    /// Viewport coordinates run from 0 to 1, so the drag thresholds in OnDrag do not depend on
    /// screen size.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_BattleDeck(this, 1)) return;

        if (State != BDeckState.Have) return;

        isOut = false;
        isOnceOut = false;
        prevDragPos = Camera.main.ScreenToViewportPoint(eventData.position);
    }

    /// <summary>
    /// Appearance is always restored; the hero is removed only if it is still out at release.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_BattleDeck(this, 1)) return;

        if (State != BDeckState.Have) return;

        SetAlpha(1f);
        SetSize(hSize);
        Content.localScale = Vector3.one;

        if (isOut)
            OutDeck();

        isOut = false;
    }

    /// <summary>
    /// The deck flag is cleared before Hide drops HeroData, since it is needed for that call.
    /// </summary>
    void OutDeck()
    {
        HeroData.SetBattleDeck(false);
        Hide();
        MonoSingleton<BattleDeck>.instance.MaintainOrder();
        MonoSingleton<MyDeck>.instance.SetOrder();
    }

    /// <summary>
    /// dis is measured from the drag start, because prevDragPos is set only in OnBeginDrag. The gap
    /// between 0.07 and 0.035 keeps the state from flickering. For example, a start y of 0.30 and a
    /// current y of 0.22 give dis 0.08, so the hero goes out; it comes back only once dis drops
    /// below 0.035.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!MonoSingleton<LobbyTutorial>.instance.isTutorialChecking_BattleDeck(this, 1)) return;

        if (State != BDeckState.Have) return;

        Vector2 pos = Camera.main.ScreenToViewportPoint(eventData.position);
        float dis = prevDragPos.y - pos.y; // >0 : 상 <0 : 하;

        if (dis > 0.07f && isOut == false)
        {
            isOnceOut = true; // 버그패치
            isOut = true;
            SetAlpha(0.35f);
            hUGroup.SetSize(hSize * 0.7f);
        }
        else if (dis < 0.035f && isOut == true)
        {
            isOut = false;
            SetAlpha(1f);
            hUGroup.SetSize(hSize);
            
        }
        
    }

}
