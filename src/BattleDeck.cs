/*
 * Fills up to eight battle deck slots from the saved hero list and keeps filled slots packed at
 * the front. It shows the used count against the deck limit, along with total combat power.
 * SetOrder rebuilds the slots from saved heroes, and MaintainOrder compacts the slots already on
 * screen after a move. Both end in Refresh, which adds one blank slot when room remains and then
 * has SetGridSize shrink cells and items as the count grows. Every pass hands the current sort
 * type from MyDeck.orderType to each slot it fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleDeck : MonoSingleton<BattleDeck> {
    // Hero용 , 한마리, 영입덱만 사용함.
    // 최대 8개

    [SerializeField] private GridLayoutGroup gridLayout; // 그리드 레이아웃 그룹?
    [SerializeField] private Text Text_count; // 인원 수 (현재/최대)
    [SerializeField] private Text Text_SumCP; // 전체 덱 CP

    /// <summary>
    /// Must hold eight assigned slots, since every loop here runs through index 7.
    /// </summary>
    public BattleDeckItem[] Items = new BattleDeckItem[8]; // 덱 숫자

    /// <summary>
    /// Lists, front to back, the slot indexes of filled slots, with -1 marking unused entries.
    /// </summary>
    private int[] orderAddress = new int[8]; // 순서가 바뀔 때 변경될 데이터들.

    private void Awake() {
        for(int i = 0; i < 8; i++) { // 인덱스 순서 부여
            // Each slot is told its own position once, before any filling happens.
            Items[i].Idx = i;
        }
    }
    private void OnEnable() {
        SetOrder();
    }

    /// <summary>
    /// 신규 오픈, 주인 변경
    /// </summary>
    public void SetOrder() {
        var max = MonoSave<UData_Hero>.main.GetCount(); // 최대 인원수?
        var Order = MyDeck.orderType; // 정렬 방식

        int useCount = 0; // 전체 인원수 (Battle 덱 인원 수)?
        // Only saved heroes flagged for the battle deck are taken, in save order, into slots 0, 1,
        // 2 and on; useCount ends as the number taken.
        for(int i = 0; i < max; i++) { // 창고 최대 인원 수
            if(MonoSave<UData_Hero>.main.Items[i].IsBattleDeck()) {
                Items[useCount].SetHero(MonoSave<UData_Hero>.main.Items[i], Order);
                useCount++;
            }
        }
        for(int i = useCount; i < 8; i++) {
            Items[i].Hide();
        }
        Refresh(useCount);
    }

    /// <summary>
    /// 배치하는 중간 무브에 순서가 변한 것들임. 그거슬 새로 성정리해 줌.
    /// </summary>
    public void MaintainOrder() {
        var Order = MyDeck.orderType; // 정렬 방식

        // 리셋
        for(int i = 0; i < 8; i++) {
            // Clears stale entries so the later pass can tell filled from empty by a negative
            // value.
            orderAddress[i] = -1;
        }

        // 셋팅
        int Idx = 0;
        for(int i = 0; i < 8; i++) { // 있는 애들만 넣어줌.
            if(Items[i].State == BattleDeckItem.BDeckState.Have) {
                orderAddress[Idx] = i; // Idx가 i 번째 UI의 값을 가져가도록. 
                Idx++;
            }
        }

        Idx = 0;
        // Copies forward: with filled slots 0, 2 and 5, orderAddress is 0, 2, 5, -1..., so slot 1
        // takes slot 2's hero and slot 2 takes slot 5's; a source index is never below its target,
        // so no source is overwritten before it is read.
        for(int i = 0; i < 8; i++) {
            if(orderAddress[i] >= 0) {
                Items[Idx].SetHero(Items[orderAddress[i]].HeroData, Order); // 값인 넣어주고, Idx만 늘림. 순서가 바뀌거나, 빈 칸을 만날 떄는.
                Idx++;
            } else {
                // Filled entries are contiguous, so this hides every slot from the filled count
                // onward.
                Items[i].Hide();// 다른 빈 칸은 가림. 
            }
        }

        Refresh(Idx);
    }

    /// <summary>
    /// 현재 참여 인원과 Cp를 갱신한다.
    /// </summary>
    /// <param name="useCount"></param>
    public void Refresh(int useCount) {
        int count = useCount;

        // 최대 사용 가능 숫자
        var SumMax = MonoSave<UData_Info>.main.GetMaxBattleDeck(-1);
        // 최대 숫자 표현
        if(SumMax > useCount) {
            count++;
            Items[useCount].SetBlank();
        }

        // 전투 덱 합계 CP 값.
        var CP = MonoSave<UData_Hero>.main.GetBattelDeckSumCP(); 

        // 개수와 CP 적용
        Text_count.text = StringMaker.Append(useCount.ToString(), "/", SumMax.ToString(), "\nAll CP : ", CP.ToString());
        Text_SumCP.text = StringMaker.Append(LoadTextData.Get_UI(18), " ", CP.ToString());

        // 크기를 설정.
        SetGridSize(count);
    }

    /// <summary>
    /// 순서에 맞게 정렬하여 바꾸는데에서 사용함.
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    /// <returns></returns>
    private bool CheckingCompare(DeckOrderType _type, int _x, int _y) {
        // Returns true when the hero reached through orderAddress[_x] is strictly below the one
        // through orderAddress[_y] for the chosen key; ties and unlisted types give false.
        switch(_type) {
            case DeckOrderType.Cp:
                if(MonoSave<UData_Hero>.main.Items[orderAddress[_x]].GetCp() < MonoSave<UData_Hero>.main.Items[orderAddress[_y]].GetCp())
                    return true;
                return false;
            case DeckOrderType.Lv:
                if(MonoSave<UData_Hero>.main.Items[orderAddress[_x]].GetLevel() < MonoSave<UData_Hero>.main.Items[orderAddress[_y]].GetLevel())
                    return true;
                return false;
            case DeckOrderType.Att:
                if(MonoSave<UData_Hero>.main.Items[orderAddress[_x]].GetState().GetDps(-1) < MonoSave<UData_Hero>.main.Items[orderAddress[_y]].GetState().GetDps(-1))
                    return true;
                return false;
            case DeckOrderType.Hp:
                if(MonoSave<UData_Hero>.main.Items[orderAddress[_x]].GetState().Hp < MonoSave<UData_Hero>.main.Items[orderAddress[_y]].GetState().Hp)
                    return true;
                return false;
            case DeckOrderType.Time:
                if(MonoSave<UData_Hero>.main.Items[orderAddress[_x]].gainTime < MonoSave<UData_Hero>.main.Items[orderAddress[_y]].gainTime)
                    return true;
                return false;
        }
        return false;
    }

    /// <summary>
    /// 크기를 조절한다.
    /// </summary>
    /// <param name="_count">토탈 덱 숫자</param>
    public void SetGridSize(int _count) {
        var Size = new Vector2(85, 131.5f);
        var gSpace = new Vector2(0, 0);

        var scale = 1f;

        // Fewer slots get wider cells: 1 to 5 use width 124 at scale 1, 6 uses 108 at 0.9, 7 uses
        // 95 at 0.8, 8 uses 85 at 0.75; any other count keeps width 85 and scale 1, and height
        // stays 131.5.
        switch(_count) {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                Size = new Vector2(124, 131.5f);
                gSpace = new Vector2(0, 0);
                scale = 1;
                break;
            case 6:
                Size = new Vector2(108, 131.5f);
                gSpace = new Vector2(0, 0);
                scale = 0.9f;
                break;
            case 7:
                Size = new Vector2(95, 131.5f);
                gSpace = new Vector2(0, 0);
                scale = 0.8f;
                break;
            case 8:
                Size = new Vector2(85, 131.5f);
                gSpace = new Vector2(0, 0);
                scale = 0.75f;
                break;
        }

        gridLayout.cellSize = Size;
        gridLayout.spacing = gSpace;

        for(int i = 0; i < 8; i++) {
            // Hidden slots keep their size.
            if(Items[i].State != BattleDeckItem.BDeckState.Hide)
                Items[i].SetSize(scale);
        }
    }

    public void SetCollider() {
        for(int i = 0; i < 8; i++) {
            // Only slots that are not hidden have their collider placed.
            if(Items[i].State != BattleDeckItem.BDeckState.Hide) {
                Items[i].SetColliderPos();
            }
        }
    }

    public void SetChangeInfoDeck(UData_Hero_Item _item) {
        var Order = MyDeck.orderType; // 정렬 방식
        // 이 중에서 위엔 없는데 아래
        for(int i = 0; i < Items.Length; i++) {
            // Updates only the first slot holding the same hero, keeping the current sort type; if
            // no slot matches, nothing changes.
            if(_item.Compare(Items[i].HeroData)) {
                Items[i].SetHero(_item, Order);
                return;
            }
        }
    }
}
