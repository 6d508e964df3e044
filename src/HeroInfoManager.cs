/*
 * Runs the hero info panel for one hero item. Open stores that item in NowItem, shows the hero
 * model, and fills the item slot, stats and gift counts; every other method reads NowItem. Gift
 * buttons start IEGift, which flies the gift icon to the hero and counts closeness up. IELevelUp
 * counts CP up the same way. Selling goes through a confirm popup and sets isResetData, so that
 * Close re-sorts the decks instead of refreshing only this hero's entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 용사 정보창      인터페이스 : key - Esc
/// </summary>
public class HeroInfoManager : MonoSingleton<HeroInfoManager>
{
    [SerializeField]
    GameObject InnerGobj;

    [SerializeField]
    Transform CharPosTrans;
    [SerializeField]
    Text Text_Name;
    [SerializeField]
    Text Text_Desc;
    [SerializeField]
    Text Text_Exp;
    [SerializeField]
    RectTransform Image_Exp;
    [SerializeField]
    Text Text_Cp;
    [SerializeField]
    Text Text_Closeness;
    [SerializeField]
    Text Text_Grade;
    [SerializeField]
    Text Text_SpacialSkill;
    [SerializeField]
    Text Text_DPS;
    [SerializeField]
    Text Text_HP;
    [SerializeField]
    GameObject Gobj_Btns;
    [SerializeField]
    GameObject Gobj_Gift_Btns;
    [SerializeField]
    Text[] Text_Gifts;
    [SerializeField]
    Image[] Image_Gifts;
    [SerializeField]
    RectTransform[] Rect_Gifts;


    [SerializeField]
    Material GrayMaterial;
    /// <summary>
    /// Overwritten in Start with the gift buttons' starting positions, which are used to send each
    /// button back after its flight.
    /// </summary>
    [SerializeField]
    Vector2[] Pos_Gifts = new Vector2[4];


    [SerializeField]
    GameObject Gobj_SpeechBubble;
    [SerializeField]
    Image Image_SpeechBubble;
    [SerializeField]
    Animator Anim_SpeechBubble;

    [SerializeField]
    Sprite[] Sprite_Ficons;
    [SerializeField]
    Text Text_closenessDesc;

    [SerializeField]
    GameObject[] Gobj_ItemSlots;
    [SerializeField]
    Image[] Image_ItemSlots;
    [SerializeField]
    Text[] Text_ItemSlots;
    /// <summary>
    /// Set only by Open; the other methods assume it is non-null, so they must not run before Open.
    /// </summary>
    UData_Hero_Item NowItem = null;
    HeroRecruit_ChildHero NowInnerItem = null;
    /// <summary>
    /// IELevelUp's delay per counted step is animSpeed, unless gap × animSpeed would exceed
    /// animMaxSpeed.
    /// </summary>
    const float animMaxSpeed = 1;
    const float animSpeed = .15f;

    [SerializeField]
    RectTransform Rect_Sell;
    [SerializeField]
    Text Text_SellPrice;
    /// <summary>
    /// True only after RealSellHero, and reset by each Open; Close reads it to choose how to
    /// refresh the decks.
    /// </summary>
    bool isResetData = false;

    void Start()
    {
        // Assumes exactly four gift buttons in Rect_Gifts.
        for (int i = 0; i < 4; i++)
        {
            Pos_Gifts[i] = Rect_Gifts[i].position;
        }
    }

    /// <summary>
    /// 인터페이스 : key - esc 
    /// </summary>
    /// <param name="_item"></param>
    public void Open(UData_Hero_Item _item)
    {
        isResetData = false;
        SoundManager.instance.PlayOneShot(68);


        NowItem = _item;
        SetOneHero();
        Gobj_Btns.SetActive(true);
        Gobj_Gift_Btns.SetActive(false);
        Gobj_SpeechBubble.SetActive(false);
        SetItemSlot();

        SetInfo();
        SetGift();


        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        InnerGobj.SetActive(true);
    }

    public void SetOneHero()
    {
        NowInnerItem = MonoSingleton<HeroInnerManager>.instance.ShowOneHero(NowItem, CharPosTrans.position, 2.4f);
    }
    public void Close_Btn()
    {
        // While the gift buttons are showing, the back button returns to the main buttons instead
        // of closing the panel.
        if (Gobj_Btns.activeSelf)
            Close();
        else
        {
            Gobj_Btns.SetActive(true);
            Gobj_Gift_Btns.SetActive(false);
        }
    }
    public void Close()
    {
        MonoSingleton<HeroInnerManager>.instance.AllHideHero();
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        InnerGobj.SetActive(false);
        // Decks are only refreshed while the hero list is open: after a sale they are fully
        // re-sorted, otherwise only this hero's entry is updated.
        if (isResetData)
        {
            if (MonoSingleton<LUI_HeroList>.instance.isOpen)
            {
                MonoSingleton<BattleDeck>.instance.SetOrder();
                MonoSingleton<MyDeck>.instance.SetOrder();
            }
        }
        else
        {
            if (MonoSingleton<LUI_HeroList>.instance.isOpen)
            {
                MonoSingleton<MyDeck>.instance.SetChangeInfoDeck(NowItem);
                MonoSingleton<BattleDeck>.instance.SetChangeInfoDeck(NowItem);
            }
        }
    }
    public void OpenSkinList()
    {
        MonoSingleton<HeroSkinManager>.instance.Open(NowItem);
    }
    public void SetItemSlot()
    {
        HCustomizeItems customItems = CustomizeData.instance.GetInfo(NowItem.GetHeroIdx());
        if (customItems == null)
        {
            // Without customize data all three slots are hidden; otherwise only slot 0, the hat,
            // is handled and slots 1 and 2 keep their state.
            Gobj_ItemSlots[0].SetActive(false);
            Gobj_ItemSlots[1].SetActive(false);
            Gobj_ItemSlots[2].SetActive(false);
            return;
        }

        if (customItems.IsExist(HeroItemType.Hat))
        {
            Gobj_ItemSlots[0].SetActive(true);
            CustomizeItem ThisItem = NowItem.GetUsedItem(HeroItemType.Hat);
            if (ThisItem == null)
            {
                // With no hat equipped the base hat is shown, and the image is disabled if that
                // sprite is null.
                ThisItem = customItems.GetBaseItem(HeroItemType.Hat);
            }
            Image_ItemSlots[0].sprite = ThisItem.sprite;
            if (Image_ItemSlots[0].sprite == null)
                Image_ItemSlots[0].enabled = false;
            else
                Image_ItemSlots[0].enabled = true;
            // The add option is shown as a truncated percent, so 0.155 becomes 15; zero or less
            // clears the label.
            int ThisNum = (int)(NowItem.GetItemAddOption() * 100);
            if (ThisNum > 0)
                Text_ItemSlots[0].text = LoadTextData.Get_UI(145, ThisNum.ToString());
            else
                Text_ItemSlots[0].text = string.Empty;


        }
        else
        {
            Gobj_ItemSlots[0].SetActive(false);
        }
    }
    public void ShowGift()
    {
        Gobj_Gift_Btns.SetActive(true);
        Gobj_Btns.SetActive(false);
    }


    public void SetInfo()
    {
        int My_Cp = (int)NowItem.GetCPer_CP();
        int My_Exp = (int)NowItem.GetCPer_Exp();
        // The closeness bonus line appears only when the CP bonus is above zero.
        if (My_Cp > 0)
        {
            Text_closenessDesc.gameObject.SetActive(true);
            Text_closenessDesc.text = StringMaker.Append(LoadTextData.Get_UI(145, My_Cp.ToString()), " / ", LoadTextData.Get_UI(146, My_Exp.ToString()));
        }
        else
        {
            Text_closenessDesc.gameObject.SetActive(false);
        }

        Text_Grade.text = NowItem.GetGradeString();
        Text_Name.text = StringMaker.Append("<size=24><color=yellow>Lv.", NowItem.GetLevel().ToString(), "</color></size> ", NowItem.GetName());
        Text_Desc.text = NowItem.GetConceptName();
        Text_Exp.text = StringMaker.Append("EXP ", NowItem.GetStringToExpPercent());
        Image_Exp.localScale = new Vector3(NowItem.GetFloatToExpPercent(), 1f, 1f);
        Text_Cp.text = NowItem.GetCp().ToString();
        Text_Closeness.text = StringMaker.Append(((int)NowItem.closeness).ToString(), "/", 100.ToString());
        Text_DPS.text = NowItem.GetDps(NowItem.GetHeroIdx()).ToString("F");
        Text_HP.text = NowItem.GetState().Hp.ToString();
        Text_SpacialSkill.text = NowItem.GetSpecialStateName();
        // Gray when the hero has no special option, cyan otherwise.
        if (NowItem.GetSpecialState() == SpecialOption.None)
            Text_SpacialSkill.color = new Color(181 / 255f, 181 / 255f, 181 / 255f);
        else
            Text_SpacialSkill.color = new Color(0 / 255f, 255 / 255f, 248 / 255f);


        int ThisNum = NowItem.GetSellHero_Price();
        Text_SellPrice.text = ThisNum.ToString();
        int width = 0;
        // Counts digits with a do-while so that a price of 0 still counts as one digit; 1500 has 4
        // digits and sits at x 0, while 5 sits at x 30.
        do
        {
            ThisNum = ThisNum / 10;
            width++;
        } while (ThisNum > 0);
        Rect_Sell.anchoredPosition = new Vector2(40f - (10f * width), 0);
    }

    public void SetGift()
    {
        Text_Gifts[0].text = MonoSave<UData_Info>.main.Present_book.ToString();
        Text_Gifts[1].text = MonoSave<UData_Info>.main.Present_doll.ToString();
        Text_Gifts[2].text = MonoSave<UData_Info>.main.Present_ceramics.ToString();
        Text_Gifts[3].text = MonoSave<UData_Info>.main.Present_4leaf.ToString();
        // A count of zero or less grays that gift's icon; this method never sets any other
        // material.
        if (MonoSave<UData_Info>.main.Present_book <= 0)
            Image_Gifts[0].material = GrayMaterial;
        if (MonoSave<UData_Info>.main.Present_doll <= 0)
            Image_Gifts[1].material = GrayMaterial;
        if (MonoSave<UData_Info>.main.Present_ceramics <= 0)
            Image_Gifts[2].material = GrayMaterial;
        if (MonoSave<UData_Info>.main.Present_4leaf <= 0)
            Image_Gifts[3].material = GrayMaterial;
        // Sends every gift button back to its stored start position.
        for (int i = 0; i < 4; i++)
        {
            Rect_Gifts[i].position = Pos_Gifts[i];
        }
    }
    IEnumerator IEGift(int idx, int point)
    {
        Vector2 PrevPos = Pos_Gifts[idx];
        Vector2 GoalPos = CharPosTrans.position;
        float _time = 0;
        float _dtime = .5f;
        while (_time < _dtime)
        {
            yield return null;
            _time += Time.deltaTime;
            // On the last frame _time / _dtime can pass 1, but Vector2.Lerp clamps it, so the icon
            // stops exactly on the hero.
            Rect_Gifts[idx].position = Vector2.Lerp(PrevPos, GoalPos, _time / _dtime);
        }
        NowInnerItem.PlayAnim(AnimHash.Hit0);
        MonoSingleton<LUI_Effects>.instance.Play_Gift(CharPosTrans.position);
        SoundManager.instance.PlayOneShot(69);

        try
        {
            Gobj_SpeechBubble.SetActive(true);
            // The icon index is point - 1, and the empty catch keeps the coroutine going if point
            // falls outside Sprite_Ficons.
            Image_SpeechBubble.sprite = Sprite_Ficons[point - 1];
            Anim_SpeechBubble.Play(AnimHash.Idle, 0, 0);
        }
        catch { }

        // NowItem.closeness already includes the gift, because Gift runs before this coroutine.
        // The count therefore starts at closeness minus point: with closeness 57 and point 3 it
        // shows 54, 55 and 56, and SetInfo then shows 57.
        int pPoint = (int)NowItem.closeness - point;
        Text_Closeness.color = Color.green;
        for (int i = 0; i < point; i++)
        {
            yield return new WaitForSeconds(.1f);
            SoundManager.instance.PlayOneShot(79);
            Text_Closeness.text = StringMaker.Append(pPoint.ToString(), "/", (100).ToString());
            pPoint += 1;
        }

        yield return new WaitForSeconds(.2f);
        Rect_Gifts[idx].position = Pos_Gifts[idx];
        SetGift();
        SetInfo();
        Text_Closeness.color = new Color(0 / 255f, 255 / 255f, 248 / 255f);
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn)
        {
            // In the tutorial the action is completed only after the animation has finished and a
            // short pause.
            yield return new WaitForSeconds(.4f);
            MonoSingleton<LobbyTutorial>.instance.CompleteAction();
        }
    }
    IEnumerator IELevelUp(int _pCp, int _nCp)
    {
        int gap = _nCp - _pCp;
        // With gap 5, 5 × 0.15 = 0.75 is within the limit, so each step waits 0.15 s. With gap 20,
        // 3 exceeds 1, so each step waits 1/20 s, which keeps the whole count near one second.
        float speed = gap * animSpeed;
        if (speed > animMaxSpeed)
            speed = 1f / gap;
        else
            speed = animSpeed;
        NowInnerItem.PlayAnim(AnimHash.Run);
        MonoSingleton<LUI_Effects>.instance.Play_Levelup(CharPosTrans.position);
        yield return new WaitForSeconds(speed);
        Text_Cp.color = Color.green;
        for (int i = _pCp + 1; i <= _nCp; i++)
        {
            Text_Cp.text = i.ToString();
            SoundManager.instance.PlayOneShot(79);
            yield return new WaitForSeconds(speed);

        }
        Text_Cp.color = new Color(0 / 255f, 255 / 255f, 248 / 255f);
        SetInfo();
        NowInnerItem.PlayAnim(AnimHash.Hit0);
        SoundManager.instance.PlayOneShot(69);
    }
    public void Btn_Present()
    {
        Gobj_Btns.SetActive(false);
        Gobj_Gift_Btns.SetActive(true);
    }
    public void Gift(int _idx)
    {
        // The returned value is the closeness gained and is used as point in IEGift; zero or less
        // means nothing was given, and nothing animates.
        int _name = NowItem.Gift(_idx);
        if (_name <= 0)
            return;

        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn && MonoSingleton<LobbyTutorial>.instance.GetNowType() == TutorialType.LB_Btn_HeroInfo_Gifts_0)
            MonoSingleton<LobbyTutorial>.instance.SetCompleteTutorial(2);
        StartCoroutine(IEGift(_idx, _name));
    }

    public void SellHero()
    {
        // Only confirming the popup runs RealSellHero; the sale price is shown alongside.
        MonoSingleton<LB_ConfirmPopup>.instance.GetItem().Show(LoadTextData.Get_UI(148), StringMaker.Append(LoadTextData.Get_UI(135), " : ", NowItem.GetSellHero_Price().ToString()), new EventDelegate(RealSellHero));
    }
    public void RealSellHero()
    {
        NowItem.ThisSell();
        // Must be set before Close so that Close re-sorts the decks instead of refreshing the sold
        // hero's entry.
        isResetData = true;
        Close();
    }


    public void ShowPickItem()
    {
        MonoSingleton<HeroSkinSlot>.instance.Open(NowItem);
    }
}
