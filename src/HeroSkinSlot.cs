/*
 * Runs a paid slot-machine draw that grants one random hat to the current hero and then lets the
 * player equip it. Open checks that the hero has at least two hats and resets the machine.
 * StartSlot_Gold or StartSlot_Gem spends currency and calls PickItem, which chooses the grade
 * pool, picks a hat, records it with AddItem and starts IEPlaySlot. While isPlay is set, new draws
 * and Close are refused, and FastSlotResult can shorten the spin. The coroutine ends with
 * Reset(true), which shows the won hat and the equip button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroSkinSlot : MonoSingleton<HeroSkinSlot> {

    [SerializeField] private GameObject InnerGobj;
    [SerializeField] private Transform Trans_Char;
    [SerializeField] private GameObject Gobj_EquipBtn;
    [SerializeField] private GameObject Gobj_Btns;
    [SerializeField] private GameObject Gobj_DontTouchArea;

    [SerializeField] private Animator Anim_SlotM;
    [SerializeField] private Animator Anim_Arrow;
    [SerializeField] private Animator Anim_Stars;

    [SerializeField] private GameObject Gobj_AContent;
    [SerializeField] private GameObject Gobj_SContent;
    [SerializeField] private RectTransform Rect_GoldBtnInner;
    [SerializeField] private Text Text_Gold;
    [SerializeField] private Text Text_Gem;

    [SerializeField] private GameObject Gobj_Content;
    [SerializeField] private Image Image_Content;

    private UData_Hero_Item nowItem;
    private HCustomizeItems nowCitem;
    /// <summary>
    /// Running spin coroutine; it is stopped before a new one starts and on Close, so only one spin
    /// runs at a time.
    /// </summary>
    private Coroutine thisCoroutine;
    /// <summary>
    /// True from the start of a spin until Reset clears it after the animation; it guards new draws
    /// and Close.
    /// </summary>
    private bool isPlay;
    /// <summary>
    /// HatItems index of the last drawn hat, used by Equip.
    /// </summary>
    private int nowPickIdx;
    private bool isFastSlot;

    /// <summary>
    /// 열기
    /// </summary>
    public void Open(UData_Hero_Item _item)
    {
        nowItem = _item;
        nowCitem = CustomizeData.instance.GetInfo(nowItem.GetHeroIdx());
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
        InnerGobj.SetActive(true);
        // Count - 1 at or below 0 means the hero has fewer than two hats, and the screen closes at
        // once.
        int maxCount = nowCitem.HatItems.Count - 1;
        if (!nowCitem.IsExist(HeroItemType.Hat) || maxCount <= 0)
        {
            Close();
            return;
        }
        Reset();
        ShowOneHero();
    }
    /// <summary>
    /// 슬롯 초기화
    /// </summary>
    private void Reset(bool _isContinue = false)
    {
        SetPrice();
        isPlay = false;
        Gobj_DontTouchArea.SetActive(false);
        Anim_SlotM.Play(AnimHash.Idle, 0, 0f);
        Anim_Arrow.Play(AnimHash.Idle, 0, 0f);
        Anim_Stars.Play(AnimHash.Idle, 0, 0f);
        // With _isContinue the result image and equip button show after a spin; otherwise the
        // start content shows.
        if (_isContinue)
        {
            Gobj_AContent.SetActive(false);
            Gobj_SContent.SetActive(false);
            Gobj_Content.SetActive(true);
            Gobj_EquipBtn.SetActive(true);
        }
        else
        {
            Gobj_AContent.SetActive(false);
            Gobj_SContent.SetActive(true);
            Gobj_Content.SetActive(false);
            Gobj_EquipBtn.SetActive(false);
        }
    }
    /// <summary>
    /// 가격 설정
    /// </summary>
    private void SetPrice()
    {
        int price = nowItem.PItem_GoldPrice();
        Text_Gold.text = price.ToString();
        int count = 0;
        // Counts the price's decimal digits to shift the gold button content left by 10 per digit,
        // e.g. 1500 has 4 digits, giving x = 10; the do-while makes a price of 0 count as one
        // digit.
        do
        {
            price /= 10;
            count++;
        } while (price > 0);
        Rect_GoldBtnInner.anchoredPosition = new Vector2(50f - (10f * count), 0);
        // The gem price shown here matches the 10 gems StartSlot_Gem spends.
        Text_Gem.text = 10.ToString();
    }
    /// <summary>
    /// 실제 영웅을 보여줌
    /// </summary>
    private void ShowOneHero()
    {
        MonoSingleton<HeroInnerManager>.instance.ShowOneHero(nowItem, Trans_Char.position);
    }
    /// <summary>
    /// 닫기
    /// </summary>
    public void Close()
    {
        // Close is ignored mid-spin, so the screen and its escape action stay until the result
        // appears.
        if (isPlay)
        {
            return;
        }
        if (thisCoroutine != null)
        {
            StopCoroutine(thisCoroutine);
            thisCoroutine = null;
        }
        MonoSingleton<HeroInfoManager>.instance.SetOneHero();
        MonoSingleton<HeroInfoManager>.instance.SetItemSlot();
        MonoSingleton<HeroInfoManager>.instance.SetInfo();
        MonoSingleton<EscapeKey>.instance.RemoveAction();
        InnerGobj.SetActive(false);
    }
    /// <summary>
    /// Draws one hat: it first decides which grades enter the candidate pool, then picks uniformly
    /// among the pool.
    /// </summary>
    private void PickItem(bool isGold = true)
    {
        int totalCount = nowCitem.HatItems.Count;

        bool isBase = true;
        bool isUnique = false;
        bool isLegend = false;
        // Number of draws so far; more gold draws raise the Unique and Legend chances below.
        int totalPick = nowItem.PItem_TotalPick();

        if (!isGold)
        {
            // A gem draw always puts Unique hats in the pool, and a roll below 0.1 also adds
            // Legend ones (a 10% chance).
            float ran = UnityEngine.Random.Range(0f, 1f);
            isUnique = true;
            isBase = true;
            //젬 뽑기
            if (ran < 0.1f)
            {
                isLegend = true;
                isBase = false;
            }
            else if (ran < 0.5f)
            {
                isBase = false;
            }
        }
        //골드 뽑기
        else
        {
            //가챠 30회 초과
            if (isGold && totalPick > 30)
            {
                // 확률 셋팅 전설 2%, 유니크 70%
                if (UnityEngine.Random.Range(0f, 1f) < 0.02f)
                {
                    isLegend = true;
                }
                // The Legend and Unique rolls are independent, so after 30 draws both grades, one
                // of them or neither can join the pool.
                if (UnityEngine.Random.Range(0f, 1f) < 0.7f)
                {
                    isUnique = true;
                }
            }
            //가챠 5회 초과
            else if (isGold && totalPick > 5)
            {
                // 확률 셋팅 전설 0%, 유니크 55%
                if (UnityEngine.Random.Range(0f, 1f) < 0.55f)
                {
                    isUnique = true;
                }
            }
            //일반 가챠
            else
            {
                // 확률 셋팅 전설 0%, 유니크 8%
                if (UnityEngine.Random.Range(0f, 1f) < 0.08f)
                {
                    isUnique = true;
                }
            }
        }

        // Spacial hats and any grade not named in a case always enter the pool, and Base never
        // does. Each grade's real chance is its share of the pool, e.g. 10 Spacial plus 5 Unique
        // with Unique included gives 5 in 15.
        List<int> postList = new List<int>();
        for (int i = 0; i < totalCount; i++)
        {
            switch (nowCitem.HatItems[i].Grade)
            {
                case CustomizeGrade.Legend:
                    if (isLegend)
                    {
                        postList.Add(i);
                    }
                    break;
                case CustomizeGrade.Unique:
                    if (isUnique)
                    {
                        postList.Add(i);
                    }
                    break;
                case CustomizeGrade.Base:
                    break;
                default:
                    postList.Add(i);
                    break;
            }
        }
        // Integer Random.Range excludes the upper bound, so every pool entry is equally likely.
        int nowRan = UnityEngine.Random.Range(0, postList.Count);
        nowPickIdx = postList[nowRan];
        // During this tutorial step the first hero always gets the hat at index 18.
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn && MonoSingleton<LobbyTutorial>.instance.GetNowType() == TutorialType.LB_Btn_HeroInfo_Pick_Start && nowItem.GetHeroIdx() == 0)
        {
            nowPickIdx = 18;
        }
        // The hat is recorded before the animation starts, so the won item doesn't depend on the
        // spin finishing.
        int level = nowItem.AddItem(nowPickIdx, HeroItemType.Hat, isGold);

        if (thisCoroutine != null)
        {
            StopCoroutine(thisCoroutine);
            thisCoroutine = null;
        }
        thisCoroutine = StartCoroutine(IEPlaySlot(nowCitem.HatItems[nowPickIdx].sprite, level, nowCitem.HatItems[nowPickIdx].Grade));
    }
    /// <summary>
    /// 슬롯 연출 후 결과
    /// </summary>
    private IEnumerator IEPlaySlot(Sprite _sprite, int _level, CustomizeGrade _grade)
    {
        isPlay = true;
        isFastSlot = false;
        Image_Content.sprite = _sprite;
        Gobj_AContent.SetActive(true);
        Gobj_SContent.SetActive(false);
        Gobj_Content.SetActive(false);
        Anim_SlotM.Play(AnimHash.Play, 0, 0f);
        Anim_Arrow.Play(AnimHash.Play, 0, 0f);
        Anim_Stars.Play(AnimHash.Play, 0, 0f);
        Gobj_DontTouchArea.SetActive(true);
        // Integer Range excludes the max, so a normal spin lasts 15 to 24 ticks of 0.1 s and a
        // Unique or Legend spin lasts 28 to 31 ticks.
        int delay = UnityEngine.Random.Range(15, 25);
        //유니크 이상시 시간 길게
        if (_grade == CustomizeGrade.Unique || _grade == CustomizeGrade.Legend)
        {
            delay = UnityEngine.Random.Range(28, 32);
        }
        for (int i = 0; i < delay; i++)
        {
            SoundManager.instance.PlayOneShot(41);
            yield return new WaitForSeconds(0.1f);
            // A fast-forward request only breaks the loop after tick 5, so every spin runs at
            // least six ticks, about 0.6 s.
            if (i > 4 && isFastSlot)
            {
                break;
            }
        }
        // Reset(true) clears isPlay and the touch blocker and shows the won hat with the equip
        // button before the grade effect plays.
        Reset(true);
        //LUI_Effects
        MonoSingleton<LUI_Effects>.instance.Play_SlotGet(new Vector3(0f, 2.18f, 0f), _grade);
        SoundManager.instance.PlayOneShot(79);
        yield return new WaitForSeconds(0.15f);
        SoundManager.instance.PlayOneShot(80);
        yield return new WaitForSeconds(0.15f);
        SoundManager.instance.PlayOneShot(81);
        // Tells the tutorial the draw has finished; this runs on every spin.
        MonoSingleton<LobbyTutorial>.instance.CompleteAction();
    }
    //빠른 슬롯 결과
    public void FastSlotResult()
    {
        // Outside a spin the request is dropped, so it can't carry into the next spin.
        if (!isPlay)
        {
            return;
        }
        isFastSlot = true;
    }
    /// <summary>
    /// 골드로 시작
    /// </summary>
    public void StartSlot_Gold()
    {
        if (isPlay)
        {
            return;
        }
        // In the pick tutorial step the draw is free: no gold is spent and the step is marked
        // complete.
        if (MonoSingleton<LobbyTutorial>.instance.isTutorialOn && MonoSingleton<LobbyTutorial>.instance.GetNowType() == TutorialType.LB_Btn_HeroInfo_Pick_Start)
        {
            PickItem();
            MonoSingleton<LobbyTutorial>.instance.SetCompleteTutorial(MonoSingleton<LobbyTutorial>.instance.nowTutorialIdx);
            return;
        }
        // A draw starts only when SpendGold returns true; otherwise an alert is shown.
        if (MonoSave<UData_Info>.main.SpendGold(nowItem.PItem_GoldPrice()))
        {
            PickItem();
        }
        else
        {
            MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(LoadTextData.Get_UI(41), 42);
        }
    }
    /// <summary>
    /// 보석으로 시작
    /// </summary>
    public void StartSlot_Gem()
    {
        if (isPlay)
        {
            return;
        }
        if (MonoSave<UData_Info>.main.SpendGem(10, GemLogType.Using_PickItem))
        {
            PickItem(false);
        }
        else
        {
            // When the gems can't be spent, the shop opens instead.
            ShopManager.instance.Open(true);
        }
    }
    /// <summary>
    /// 장착하기
    /// </summary>
    public void Equip()
    {
        // The equip button hides after use, and the preview is redrawn wearing the drawn hat.
        Gobj_EquipBtn.SetActive(false);
        nowItem.Equip(HeroItemType.Hat, nowPickIdx);
        ShowOneHero();
    }

}
