/*
 * Runs the lobby's scripted tutorials. CheckingTutorial reads progress saved in PlayerPrefs
 * together with team level, hero count and stage clears, then picks a tutorial. PlayTutorial
 * disables every registered LB_Button and waits for the star animation, and PlayAction then points
 * the hand at the target of the current step. Buttons and items ask the isTutorialChecking_
 * methods whether they may react. A correct press calls CompleteAction, which advances nowStep.
 * NextAction either schedules the next step or saves completion and re-enables everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyTutorial : MonoSingleton<LobbyTutorial> {

	const string tValue = "tValue";

	[SerializeField]
	LobbyTutorialHand HandItem;

	[SerializeField]
	LB_Button[] Tutorial_LB_Btns;

	List<LB_Button> LB_Btns = new List<LB_Button>();

    public List<LB_StageSelectBtn> StageBtns = new List<LB_StageSelectBtn>();

	public bool isTutorialOn;
	public int nowTutorialIdx;
	public int nowStep;

	public TutorialArr[] TutorialDatas;

	int TempIndexValue = -1;

	public bool CheckingTutorial()
	{
		int nowTeamLevel = MonoSave<UData_Info> .main.GetTeamLevel (-1);
		int nowHeroCount = MonoSave<UData_Hero>.main.GetCount();
		// tValue holds the next tutorial index, written by SetCompleteTutorial as the finished
		// index plus one.
		int tIdx = PlayerPrefs.GetInt(tValue,0);

        if(tIdx >= 4 && nowTeamLevel >= 3 && nowHeroCount <= 0)
        {			
            return false;
        }
		
        bool[] stageClears = new bool[7];
        stageClears[0] = MonoSave<UData_Stage>.main.IsClearStage(0, 1);
        stageClears[1] = MonoSave<UData_Stage>.main.IsClearStage(0, 2);
        stageClears[2] = MonoSave<UData_Stage>.main.IsClearStage(0, 3);
        stageClears[3] = MonoSave<UData_Stage>.main.IsClearStage(0, 4);
        stageClears[4] = MonoSave<UData_Stage>.main.IsClearStage(0, 5);
        stageClears[5] = MonoSave<UData_Stage>.main.IsClearStage(0, 6);
        stageClears[6] = MonoSave<UData_Stage>.main.IsClearStage(1, 1);
		

		// Tutorial 0 runs only at level 1 or lower, after chapter-0 stage 3 is cleared and before
		// stage 4 is.
		if (tIdx == 0 && nowTeamLevel <= 1 && stageClears[2] && !stageClears[3])
		{					
			PlayTutorial(0);
			return true;
		}

		// Tutorials 2 and 3 are checked only when this level and hero-count test fails. If it
		// passes while FreePrison is 0, no tutorial starts.
		if (tIdx <= 1 && nowTeamLevel >= 2 && nowHeroCount <= 3)
		{					
			if (MonoSave<UData_Info>.main.FreePrison > 0)
			{												
				PlayTutorial(1);
				return true;
			}
		}else{

			if (tIdx <= 2 && stageClears[4] && !stageClears[5])
			{												
				PlayTutorial(2);
				return true;
			}

			if (tIdx <= 3 && stageClears[5] && !stageClears[6] && MonoSave<UData_Info> .main.CheckingFreeReward())
			{
				PlayTutorial(3);
				return true;
			}
		}
		return false;
	}

	public void SetCompleteTutorial(int tutorialIdx)
	{
		PlayerPrefs.SetInt (tValue, tutorialIdx + 1);
	}
		
	void PlayTutorial(int _tIdx)
	{
		isTutorialOn = true;
		nowTutorialIdx = _tIdx;
		nowStep = 0;

		// Tutorial 2 needs at least one Present_book, so one is granted if none are owned.
		if (_tIdx == 2) {
			if (MonoSave<UData_Info>.main.Present_book <= 0) {
				MonoSave<UData_Info> .main.Present_book = 1;
			}
		}

		AllStopBtns ();
		StartCoroutine (IEPlayAction());
	}

	System.Collections.IEnumerator IEPlayAction(){
		yield return new WaitForSeconds (0.5f);
		
		// Polls each frame until StarActionManager stops playing, so the hand does not appear
		// during the star animation.
		while (true) {
			yield return null;

			if (!MonoSingleton<StarActionManager> .instance.isPlay) {
				PlayAction ();
				break;
			}
		}

	}

	public void NextAction()
	{
		// Once nowStep passes the last item, completion is saved and the buttons are restored.
		if (TutorialDatas [nowTutorialIdx].Item.Length <= nowStep) {
			SetCompleteTutorial (nowTutorialIdx);
			AllPlayBtns ();
		} else {
			AllStopBtns ();

			Invoke ("PlayAction", 0.7f);
		}
	}

	public TutorialType GetNowType()
	{
		return TutorialDatas [nowTutorialIdx].Item [nowStep];
	}

	public void PlayAction()
	{
		TutorialType nowType = GetNowType ();
		int nowItemIdx = (int)nowType;

		// Enum values below 18, and value 23, index Tutorial_LB_Btns directly, so the array order
		// must match TutorialType. Only that button is enabled.
		if (nowItemIdx < 18 || nowItemIdx == 23) {

			Tutorial_LB_Btns [nowItemIdx].SetEnable (true);

			HandItem.Show (Tutorial_LB_Btns [nowItemIdx].transform.position, nowType);

		} else {
			
			switch (nowType) {

			case TutorialType.Hero_BattleDeck_FirstSelect:

				for (int i = 0; i < MonoSingleton<BattleDeck>.instance.Items.Length; i++) {
					if (MonoSingleton<BattleDeck>.instance.Items [i].State == BattleDeckItem.BDeckState.Have) {
						// The chosen slot's Idx is stored in TempIndexValue, and only that item
						// passes isTutorialChecking_BattleDeck.
						TempIndexValue = MonoSingleton<BattleDeck>.instance.Items [i].Idx;
						HandItem.Show (MonoSingleton<BattleDeck>.instance.Items [i].transform.position, nowType);
						break;
					}
				}
				
				break;
			// These delay types show nothing; the step waits for an outside CompleteAction call.
			case TutorialType.HeroInfo_Pick_Delay:
				break;

			case TutorialType.Gift_Delay:
				break;

			case TutorialType.Description_Gift:
				MonoSingleton<LB_AlertPopups>.instance.GetItem ().Show (LoadTextData.Get_UI (162),LoadTextData.Get_UI (163),42);
				CompleteAction ();
				break;

            case TutorialType.HeroInfo_Pick_Skin_Equip:
                bool check02 = false;
                for (int i = 0; i < MonoSingleton<HeroSkinManager>.instance.Items.Length; i++)
                {
                    if(MonoSingleton<HeroSkinManager>.instance.Items[i].heroItemIdx > 0)
                    {
                        TempIndexValue = MonoSingleton<HeroSkinManager>.instance.Items[i].heroItemIdx;
                        HandItem.Show(MonoSingleton<HeroSkinManager>.instance.Items[i].transform.position, nowType);
                        check02 = true;
                        break;
                    }
                }
                if (!check02)
                {					
					// With no skin item found, 0 is stored, and that value matches no item with
					// heroItemIdx above 0.
					TempIndexValue = 0;
                }
                break;

            case TutorialType.Stage_1_4:

                MonoSingleton<StageComposition>.instance.SetShowChapter(0);

                // GetStageBtnsPos returns Vector3.zero when no button in StageBtns matches.
                HandItem.Show(GetStageBtnsPos(0,4), nowType);

                break;

            case TutorialType.Stage_1_5:

                MonoSingleton<StageComposition>.instance.SetShowChapter(0);

                HandItem.Show(GetStageBtnsPos(0, 5), nowType);

                break;

            case TutorialType.DeckItem_Drag:

				bool checkDrag01 = false;

				Vector3 sPos = Vector3.zero;
				Vector3 ePos = Vector3.zero;

				for (int i = 0; i < MonoSingleton<BattleDeck>.instance.Items.Length; i++) {
					if (MonoSingleton<BattleDeck>.instance.Items [i].State == BattleDeckItem.BDeckState.Blank) {
						ePos = MonoSingleton<BattleDeck>.instance.Items [i].transform.position;
						checkDrag01 = true;
						break;
					}
				}

				// With no blank battle slot, the first filled slot is emptied to make a drop
				// target.
				if (!checkDrag01) {
					
					for (int i = 0; i < MonoSingleton<BattleDeck>.instance.Items.Length; i++) {
						if (MonoSingleton<BattleDeck>.instance.Items [i].State == BattleDeckItem.BDeckState.Have) {
							MonoSingleton<BattleDeck>.instance.Items [i].SetBlank ();
							ePos = MonoSingleton<BattleDeck>.instance.Items [i].transform.position;
							break;
						}
					}
				}

				// The drag starts at the first owned hero not already in the battle deck; its aIdx
				// becomes the only draggable item.
				for (int i = 0; i < MonoSingleton<MyDeck>.instance.Items.Length; i++) {
					if (MonoSingleton<MyDeck>.instance.Items [i].HeroData != null && 
						!MonoSingleton<MyDeck>.instance.Items[i].HeroData.IsBattleDeck ()) {
						TempIndexValue = MonoSingleton<MyDeck>.instance.Items [i].aIdx;

						sPos = MonoSingleton<MyDeck>.instance.Items [i].transform.position;
						break;
					}
				}

				HandItem.Drag (sPos, ePos);
				
				break;
			}
		}
	}

    Vector3 GetStageBtnsPos(int chapter, int stage)
    {
        for(int i = 0; i < StageBtns.Count; i++)
        {
            if (StageBtns[i].ChapterIdx == chapter && StageBtns[i].StageIdx == stage)
            {
                return StageBtns[i].transform.position;
            }
        }
        return Vector3.zero;
    }

	/// <summary>
	/// All of these gates allow everything when no tutorial runs. During a tutorial they allow only
	/// the item stored in TempIndexValue, and only with type 0 during the matching step.
	/// </summary>
	public bool isTutorialChecking_BattleDeck(BattleDeckItem _item, int type)
	{
		if (!isTutorialOn) {
			return true;
		}

		if (_item.Idx == TempIndexValue && type == 0) {
			if (GetNowType () == TutorialType.Hero_BattleDeck_FirstSelect) {
				return true;
			} else {
				return false;
			}

		} else {
			return false;
		}
	}

	public bool isTutorialChecking_Deck(DeckItem _item, int type)
	{
		if (!isTutorialOn) {
			return true;
		}

		if (_item.aIdx == TempIndexValue && type == 0) {
			
			if (GetNowType () == TutorialType.DeckItem_Drag) {
				return true;
			} else {
				return false;
			}

		} else {
			return false;
		}
	}

    public bool isTutorialChecking_Stage(LB_StageSelectBtn _item)
    {
        if (!isTutorialOn)
        {
            return true;
        }

        TutorialType type = GetNowType();

        switch (type)
        {
            case TutorialType.Stage_1_4:
                if(_item.ChapterIdx == 0 && _item.StageIdx == 4)
                {
                    return true;
                }
                break;
            case TutorialType.Stage_1_5:
                if(_item.ChapterIdx == 0 && _item.StageIdx == 5)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    public bool isTutorialChecking_CollectItem(CollectItem _item)
    {
        if (!isTutorialOn)
        {
            return true;
        }
        TutorialType nowType = GetNowType();
        if (nowType != TutorialType.HeroInfo_Pick_Skin_Equip)
            return false;

        if (_item.heroItemIdx == TempIndexValue)
        {            
            return true;
        }
        return false;
	}

	public void CompleteAction(int _btnsIdx = -1)
	{
		if (!isTutorialOn) {
			return;
		}

		// The default of -1 completes unconditionally; any other value must equal the idx of the
		// current step's button, or the call is ignored.
		if (_btnsIdx >= 0) {
			TutorialType nowType = GetNowType ();
			int nowItemIdx = (int)nowType;

			if (_btnsIdx != Tutorial_LB_Btns [nowItemIdx].idx) {
				return;
			}
		}

		HandItem.Hide ();

		switch (GetNowType ()) {
		case TutorialType.LB_Btn_HeroInfo_Pick_List_Close:
			MonoSingleton<HeroInfoManager>.instance.Close ();
			MonoSingleton<LUI_HeroList>.instance.Close ();
			break;
		case TutorialType.LB_Btn_Heros_Close:
			MonoSingleton<PrisonManager>.instance.Close ();
			break;
		case TutorialType.LB_Btn_HeroInfo_Close:
			MonoSingleton<HeroInfoManager>.instance.Close ();
			MonoSingleton<LUI_HeroList>.instance.Close ();
			break;
		}
		
		// Advancing before NextAction means that a step count equal to the item count ends the
		// tutorial.
		nowStep++;

		NextAction ();
	}

	public void AllStopBtns()
	{
		AllSetAble_LB_Btns (false);

		MonoSingleton<EscapeKey>.instance.isStop = true;

		// A value of -1 makes the item gates reject everything until PlayAction picks a target.
		TempIndexValue = -1;
	}

	public void AllPlayBtns()
	{
		MonoSingleton<EscapeKey>.instance.isStop = false;

		AllSetAble_LB_Btns (true);
		isTutorialOn = false;
	}

	/// <summary>
	/// The returned index is the button's position in LB_Btns.
	/// </summary>
	public int AddItem(LB_Button _btn)
	{
		LB_Btns.Add (_btn);

		return LB_Btns.Count - 1;
	}

	void AllSetAble_LB_Btns(bool _able)
	{
		for(int i = 0, imax = LB_Btns.Count; i < imax; i++){
			LB_Btns [i].SetEnable (_able);
		}
	}
}
