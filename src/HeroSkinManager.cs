/*
 * Shows a hero's hat collection as a grid of slots and lets the player equip an owned hat. Open
 * registers Close with the escape key stack and loads the hero's customize data. It then either
 * closes at once when the hero has no hats, or builds the grid through SetItems, which fills each
 * slot via SetItem and then redraws the hero preview. SetUsingItem equips a hat and rebuilds the
 * whole grid. Close refreshes the hero info screen before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSkinManager : MonoSingleton<HeroSkinManager> {

    [SerializeField] private GameObject InnerGobj;
    [SerializeField] private Text Text_Numbering;
    /// <summary>
    /// Slot widgets in display order; slot 0 always holds the base hat, and slots past the last
    /// listed hat are hidden.
    /// </summary>
    public CollectItem[] Items;
    [SerializeField] private Transform CharPosTrans;

    private UData_Hero_Item nowItem;
    private HCustomizeItems nowHCustomizeItems;
    /// <summary>
    /// Number of owned hats counted during SetItems, starting at 1 for the base hat; shown as the
    /// first number of the counter.
    /// </summary>
    private int GetCount;
    /// <summary>
    /// Slot positions from this value upward are never filled by SetItem.
    /// </summary>
    private const int maxItem = 20;

    /// <summary>
    /// 열기
    /// </summary>
    public void Open(UData_Hero_Item _item)
    {
        // The escape action is pushed before the hat check, so the early Close below, which pops
        // one action, keeps the stack balanced.
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        InnerGobj.SetActive(true);
        nowItem = _item;
        nowHCustomizeItems = CustomizeData.instance.GetInfo(nowItem.GetHeroIdx());
        if (!nowHCustomizeItems.IsExist(HeroItemType.Hat))
        {
            Close();
            return;
        }
        SetItems();
    }
    /// <summary>
    /// 실제 캐릭터를 보여줌
    /// </summary>
    private void ShowOneHero()
    {
        MonoSingleton<HeroInnerManager>.instance.ShowOneHero(nowItem, CharPosTrans.position);
    }
    /// <summary>
    /// 보유한 강화 아이템들과 리스트중 보유하지 않은 강화아이템 나열.
    /// </summary>
    private void SetItems()
    {
        int idx = 0;
        int itemsCount = Items.Length;
        // Index of the equipped hat; 0 marks the base hat in slot 0 as selected.
        int checkIdx = nowItem.GetUsedItemIdx(HeroItemType.Hat);
        Items[idx].SetUnLock(CustomizeGrade.Base, nowHCustomizeItems.GetBaseItem(HeroItemType.Hat).sprite, 0, string.Empty, checkIdx == 0 ? true : false, HeroItemType.Hat);
        idx++;
        GetCount = 1;
        //스페셜 먼저
        for (int i = 0; i < nowHCustomizeItems.HatItems.Count; i++)
        {
            // Each grade is a separate pass over HatItems, so the grid lists Spacial, then Unique,
            // then Legend hats, each in HatItems order.
            if (nowHCustomizeItems.HatItems[i].Grade == CustomizeGrade.Spacial)
            {
                SetItem(HeroItemType.Hat, CustomizeGrade.Spacial, checkIdx, idx, i);
                idx++;
            }
        }
        //유니크
        for (int i = 0; i < nowHCustomizeItems.HatItems.Count; i++)
        {
            if (nowHCustomizeItems.HatItems[i].Grade == CustomizeGrade.Unique)
            {
                SetItem(HeroItemType.Hat, CustomizeGrade.Unique, checkIdx, idx, i);
                idx++;
            }
        }
        //전설
        for (int i = 0; i < nowHCustomizeItems.HatItems.Count; i++)
        {
            if (nowHCustomizeItems.HatItems[i].Grade == CustomizeGrade.Legend)
            {
                SetItem(HeroItemType.Hat, CustomizeGrade.Legend, checkIdx, idx, i);
                idx++;
            }
        }
        // idx counts every listed slot and GetCount only the owned ones, e.g. the base hat plus
        // three Spacial hats with two owned gives "3/4".
        Text_Numbering.text = StringMaker.Append(GetCount.ToString(), "/", idx.ToString());
        for (int i = idx; i < itemsCount; i++)
        {
            Items[i].Hide();
        }
        ShowOneHero();
    }
    /// <summary>
    /// _heroIdx is passed to Equip as the hat's index, and the full rebuild moves the equipped
    /// marker to the new slot.
    /// </summary>
    public void SetUsingItem(HeroItemType _itemType, int _heroIdx)
    {
        nowItem.Equip(_itemType, _heroIdx);
        SetItems();
    }
    /// <summary>
    /// Item 1개 세팅하기
    /// </summary>
    /// <param name="_type">아이템 종류</param>
    /// <param name="_grade">등급</param>
    /// <param name="_UsedIdx_Hat">현재 착용중인 Idx</param>
    /// <param name="_nowIdx">현재 설정중인 Idx</param>
    /// <param name="_idx">아이템 Idx</param>
    private void SetItem(HeroItemType _type, CustomizeGrade _grade, int _UsedIdx_Hat, int _nowIdx, int _idx)
    {
        // A null info means the hero doesn't own this hat, so the slot is drawn locked with only
        // its sprite.
        HeroItemInfo _HeroItemInfo = nowItem.GetHItemInfo(_type, _idx);
        if (maxItem <= _nowIdx)
        {
            return;
        }
        if (_HeroItemInfo == null)
        {
            Items[_nowIdx].SetLock(_grade, nowHCustomizeItems.HatItems[_idx].sprite);
        }
        else
        {
            // The bonus fraction is scaled to a percentage and truncated, e.g. 0.157 becomes 15
            // and shows "+15%"; zero or a negative value shows no text.
            int option = (int)(nowItem.CulItemAddOption(_HeroItemInfo.Level, _grade) * 100f);
            string optionText;
            if (option > 0)
            {
                optionText = StringMaker.Append("+", option.ToString(), "%");
            }
            else
            {
                optionText = string.Empty;
            }

            // The slot is marked equipped when its HatItems index matches the equipped index; only
            // owned hats raise GetCount.
            Items[_nowIdx].SetUnLock(_grade, nowHCustomizeItems.HatItems[_idx].sprite, _idx, optionText, _UsedIdx_Hat == _idx ? true : false, HeroItemType.Hat);
            GetCount++;
        }
    }
    /// <summary>
    /// 정보 넘기며 끄기
    /// </summary>
    public void Close()
    {
        // The info screen is refreshed first so it shows any hat equipped here, then the escape
        // action pushed in Open is popped.
        MonoSingleton<HeroInfoManager>.instance.SetOneHero();
        MonoSingleton<HeroInfoManager>.instance.SetItemSlot();
        MonoSingleton<HeroInfoManager>.instance.SetInfo();
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        InnerGobj.SetActive(false);
    }
}
