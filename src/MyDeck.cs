/*
 * Builds and runs a paged hero deck screen of 11 pages, each with 12 slots. SetOrder sorts indices
 * into the saved hero list by an order type kept in PlayerPrefs. It fills one slot per hero in
 * sorted order, clears the rest, shows only the pages needed and then has BattleDeck reorder as
 * well. ToggleChangeOrder cycles Cp, Lv, Att, Hp, Time, Hero and back to Cp, saving and re-sorting
 * each time. SetIndexPage shows the 12 slots of a single page, and SetChangeInfoDeck redraws one
 * hero's slot in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyDeck : MonoSingleton<MyDeck>
{

    [SerializeField]
    private GameObject prefab_Inner;
    /// <summary>
    /// One content container per page; 11 pages of 12 slots give the 132 entries used by Items and
    /// orderAddress.
    /// </summary>
    Transform[] InnerTrans = new Transform[11];
    [SerializeField]
    private GameObject prefab_Deck;

    /// <summary>
    /// 배틀 덱에서 쓸 락카주소.
    /// </summary>
    public DeckItem[] Items = new DeckItem[132];

    /// <summary>
    /// orderAddress[i] is the save-list index of the hero shown in slot i; SetOrder resets it to
    /// identity before sorting.
    /// </summary>
    private int[] orderAddress = new int[132];

    public ScrollSnap scrollSnap;
    [SerializeField]
    private Transform ContentTrans;

    [SerializeField]
    private Text Text_Number;

    [SerializeField]
    private Text Text_orderBtn;

    public static DeckOrderType orderType
    {
        get
        {
            // Stored values above 5 fall back to 0, the first order type.
            int i = PlayerPrefs.GetInt("OrderType", 0);
            if (i > 5) i = 0;

            return (DeckOrderType)i;
        }
    }

    private void Awake()
    {
        // idx runs across all pages, so slot number = page * 12 + column; page 2, column 3 is
        // Items[27].
        int idx = 0;

        for(int i = 0; i < 11; i++)
        {
            InnerTrans[i] = Instantiate(prefab_Inner, ContentTrans).transform;
            InnerTrans[i].localScale = Vector3.one;
            InnerTrans[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);

            for(int j = 0; j < 12; j++)
            {
                Items[idx] = Instantiate(prefab_Deck).GetComponent<DeckItem>();
                Items[idx].Init(InnerTrans[i], i, j);

                idx++;
            }
        }
    }

    private void OnEnable()
    {
        // Label first, then sort and fill the slots, then return to the first page.
        SetOrderBtn();
        SetOrder();
        scrollSnap.SnapToIndex(0);
    }

    public void SetIndexPage(int idx)
    {
        // Page idx covers slots idx*12 through idx*12+11; idx 3 shows slots 36 to 47 and hides all
        // others.
        int minus = idx * 12;
        int plus = minus + 12 - 1;

        for(int i = 0; i < 132; i++)
        {
            if (i >= minus && i <= plus)
                Items[i].Show();
            else
                Items[i].Hide();
        }
    }

    /// <summary>
    /// 케릭터 저장 데이터에 보여줄 케릭터 정보 세팅
    /// </summary>
    public void SetOrder()
    {
        int compare = MonoSave<UData_Hero>.main.GetCount();
        // Pages round up and are clamped to 1..11: no heroes still shows one page, and 25 heroes
        // give ceil(2.08) = 3 pages.
        int indexPages = Mathf.CeilToInt(compare / 12.0f);

        if (indexPages <= 0) indexPages = 1;
        else if (indexPages > 11) indexPages = 11;

        for(int i = 0; i < 11; i++)
        {
            if (i < indexPages) InnerTrans[i].gameObject.SetActive(true);
            else InnerTrans[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < 132; i++)
            orderAddress[i] = i;

        // The sort loop below reads orderType again on every comparison; this cached copy is only
        // passed to SetHero.
        DeckOrderType tempType = orderType;

        // Exchange sort: for each position i, every later j that CheckingCompare ranks higher is
        // swapped into i. This leaves Cp, Lv, Att, Hp and Time descending and Hero ascending by
        // hero index. Equal values are never swapped.
        for (int i = 0; i < compare; i++)
        {
            for(int j = i + 1; j < compare; j++)
            {
                if (CheckingCompare(orderType, i, j))
                {
                    int swap = orderAddress[i];
                    orderAddress[i] = orderAddress[j];
                    orderAddress[j] = swap;
                }
            }
        }

        // Slots past the hero count are cleared, so stale heroes from a larger earlier list don't
        // linger.
        for(int i = 0; i < 132; i++)
        {
            if(i < compare)
            {
                Items[i].SetHero(MonoSave<UData_Hero>.main.Items[orderAddress[i]], tempType);
            }
            else
            {
                Items[i].SetNone();
            }
        }

        MonoSingleton<BattleDeck>.instance.SetOrder();
        // Shows the hero count over a fixed 120.
        Text_Number.text = StringMaker.Append(compare.ToString(), "/", 120.ToString());
    }

    /// <summary>
    /// Returns true when the hero at position _y should come before the one at _x. All tests are
    /// strict, so ties return false, and an unlisted type also returns false.
    /// </summary>
    private bool CheckingCompare(DeckOrderType _type, int _x, int _y)
    {
        UData_Hero_Item x = MonoSave<UData_Hero>.main.Items[orderAddress[_x]];
        UData_Hero_Item y = MonoSave<UData_Hero>.main.Items[orderAddress[_y]];

        switch (_type)
        {
            case DeckOrderType.Cp:
                if (x.GetCp() < y.GetCp()) return true;
                else return false;
            case DeckOrderType.Lv:
                if (x.GetLevel() < y.GetLevel()) return true;
                else return false;
            case DeckOrderType.Att:
                if (x.GetState().GetDps(x.GetHeroIdx()) < y.GetState().GetDps(y.GetHeroIdx())) return true;
                else return false;
            case DeckOrderType.Hp:
                if (x.GetState().Hp < y.GetState().Hp) return true;
                else return false;
            case DeckOrderType.Time:
                if (x.gainTime < y.gainTime) return true;
                else return false;
            case DeckOrderType.Hero:
                if (x.GetHeroIdx() > y.GetHeroIdx()) return true;
                else return false;
        }

        return false;
    }

    public void ChangeOrder(DeckOrderType _type)
    {
        // Persisted so the orderType getter, and later enables of the screen, use the new order.
        PlayerPrefs.SetInt("OrderType", (int)_type);
        SetOrder();
    }

    private void SetOrderBtn()
    {
        switch (orderType)
        {
            case DeckOrderType.Cp:
                Text_orderBtn.text = LoadTextData.Get_UI(47);
                break;
            case DeckOrderType.Lv:
                Text_orderBtn.text = LoadTextData.Get_UI(16);
                break;
            case DeckOrderType.Att:
                Text_orderBtn.text = LoadTextData.Get_UI(48);
                break;
            case DeckOrderType.Hp:
                Text_orderBtn.text = LoadTextData.Get_UI(49);
                break;
            case DeckOrderType.Time:
                Text_orderBtn.text = LoadTextData.Get_UI(50);
                break;
            case DeckOrderType.Hero:
                Text_orderBtn.text = LoadTextData.Get_UI(60);
                break;
        }
    }

    /// <summary>
    /// ChangeOrder re-sorts first, so SetOrderBtn then reads the newly saved type for the label.
    /// </summary>
    public void ToggleChangeOrder()
    {
        switch (orderType)
        {
            case DeckOrderType.Cp:
                ChangeOrder(DeckOrderType.Lv);
                break;
            case DeckOrderType.Lv:
                ChangeOrder(DeckOrderType.Att);
                break;
            case DeckOrderType.Att:
                ChangeOrder(DeckOrderType.Hp);
                break;
            case DeckOrderType.Hp:
                ChangeOrder(DeckOrderType.Time);
                break;
            case DeckOrderType.Time:
                ChangeOrder(DeckOrderType.Hero);
                break;
            case DeckOrderType.Hero:
                ChangeOrder(DeckOrderType.Cp);
                break;
        }

        SetOrderBtn();
    }

    /// <summary>
    /// 슬롯 영역에 바뀐 부분만 반영
    /// </summary>
    /// <param name="_item"></param>
    public void SetChangeInfoDeck(UData_Hero_Item _item)
    {
        // Stops at the first slot whose HeroData matches and redraws only that slot. The slot
        // keeps its position even if the changed stats would now sort elsewhere.
        for(int i = 0; i < Items.Length; i++)
        {
            if (_item.Compare(Items[i].HeroData))
            {
                Items[i].SetHero(_item, orderType);
                break;
            }
        }
    }
}
