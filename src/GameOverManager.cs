/*
 * Runs the defeat screen. Show passes the current chapter and stage to GameOverStage and sets the
 * lobby return type to a home-bound defeat. It hides gesture input and opens the panel, then picks
 * which continue buttons to offer before IEShow plays the entry animation and sound. The offer
 * depends on whether SavePoint holds a save, the current chapter, whether a free continue is
 * available, and whether a relay has already been used (RelayUse). Each continue handler logs
 * analytics and passes the chosen button's item type and hero count to SavePoint.RelayGame. The
 * gem handler spends gems first and opens the shop when spending fails.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameOverManager : MonoSingleton<GameOverManager> {
    /// <summary>
    /// Rewound to Idle by Hide so that the next Show starts the animation from its first frame.
    /// </summary>
    [SerializeField] private Animator thisAnim;
    [SerializeField] private GameObject backGodj;
    [SerializeField] private GameObject innerGobj;
    [SerializeField] private Text gemText;
    [SerializeField] private RectTransform ImageContent;
    [SerializeField] private GameObject Desc;
    [SerializeField] private GameObject GOhome;

    /// <summary>
    /// SetContinuBtns shows either this continue area or GOhome, never both. The continue handlers
    /// read each button's NowItemType, HeroCount and Gem values back.
    /// </summary>
    [SerializeField] private GameObject ContinuGobj;
    [SerializeField] private ContinuBtn ContinuBtns_Free;
    [SerializeField] private ContinuBtn ContinuBtns_Ad;
    [SerializeField] private ContinuBtn ContinuBtns_Gem;

    

    public void Show() {
        MonoSingleton<TestResult>.instance.Show();

        MonoSave<UData_Stage>.main.GameOverStage(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx);

        GameSetting.returnType = LobbyReturnType.Home_Lose;
        GameSetting.result = GameResult.Defeated;

        // Gestures stay off while the panel is open; Hide turns them back on.
        MonoSingleton<GestureManager>.instance.Hide();

        backGodj.SetActive(true);
        innerGobj.SetActive(true);

        MonoSingleton<GameManager>.instance.SetEndGameAnalytics("sOver");

        // Buttons are chosen here, before the coroutine starts, so that ShowContinuSpeech about
        // two seconds later finds them already set.
        SetContinuBtns();

        StartCoroutine(IEShow());
    }

    public void Hide() {
        MonoSingleton<GestureManager>.instance.Show();

        thisAnim.Play(AnimHash.Idle, 0, 0.0f);

        backGodj.SetActive(false);
        innerGobj.SetActive(false);
    }

    /// <summary>
    /// Timeline: the BGM fades out; at 1 s the Show animation starts; at 1.5 s sound 1 plays and
    /// the BGM is faded in and then stopped; at 2 s the continue speech bubbles appear.
    /// </summary>
    private IEnumerator IEShow() {
        SoundManager.instance.BGM_FadeOut();
        yield return new WaitForSeconds(1f);

        thisAnim.Play(AnimHash.Show, 0, 0.0f);
        yield return new WaitForSeconds(0.5f);
        SoundManager.instance.Play(1);

        SoundManager.instance.BGM_FadeIn();
        SoundManager.instance.BGMStop();

        yield return new WaitForSeconds(0.5f);
        ShowContinuSpeech();
    }

    /// <summary>
    /// Each branch returns once its buttons are set. Without a save, the continue area is swapped
    /// for the home button and the image content is moved down by 105 units.
    /// </summary>
    private void SetContinuBtns() {
        gemText.text = MonoSave<UData_Info>.main.Gem.ToString();
        
        // 세이브키 있는지 확인
        if(MonoSingleton<SavePoint>.instance.isSaved) {
            ImageContent.anchoredPosition  = new Vector2(0f, 0f);
            Desc.SetActive(true);
            
            ContinuGobj.SetActive(true);
            GOhome.SetActive(false);

            // All three buttons start hidden, so only the chapter branch below decides what is
            // visible.
            ContinuBtns_Free.Hide();
            ContinuBtns_Ad.Hide();
            ContinuBtns_Gem.Hide();
            

            // Chapter 0: the first relay gets a free button whose first SetSpeech argument is
            // true. After that only an ad continue is offered, and only when a rewarded video is
            // ready; otherwise no continue button appears.
            if (GameSetting.Now_ChapterIdx == 0) {
                var itemCount = MonoSingleton<SavePoint>.instance.GetHelp_Prisoner();
                if (MonoSingleton<SavePoint>.instance.RelayUse == 0) {
                    ContinuBtns_Free.Show();
                    ContinuBtns_Free.SetSpeech(true, MonoSingleton<SavePoint>.instance.GetHelp_Item(), itemCount, false);
                }
                else if (AdVideoManager.instance.IsRewardReady()) {
                    ContinuBtns_Ad.Show();
                    ContinuBtns_Ad.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), itemCount, false);
                }
                
                return;
            } else if (GameSetting.Now_ChapterIdx == 1) {
                // Chapter 1: an available free continue wins, with SetSpeech's last argument set
                // to true. Otherwise the first relay offers a 15-gem button plus, when a video is
                // ready, an ad button, and later relays cost 30 gems.
                if(MonoSave<UData_Info>.main.CheckingFreeContinue()) {
                    ContinuBtns_Free.Show();
                    ContinuBtns_Free.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), true);
                    return;
                } else if (MonoSingleton<SavePoint>.instance.RelayUse == 0) {
                    var itemCount = MonoSingleton<SavePoint>.instance.GetHelp_Prisoner();
                    if (AdVideoManager.instance.IsRewardReady()) {
                        ContinuBtns_Ad.Show();
                        // The ad grants 80 percent of the prisoners, truncated: 10 gives 8 and 7
                        // gives (int)5.6 = 5.
                        ContinuBtns_Ad.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), (int)(itemCount * 0.8f), false);
                    }
              
                    ContinuBtns_Gem.Show();
                    ContinuBtns_Gem.SetGemValue(15);
                    ContinuBtns_Gem.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), itemCount, false);
                    return;
                } else {
                    ContinuBtns_Gem.Show();
                    ContinuBtns_Gem.SetGemValue(30);
                    ContinuBtns_Gem.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), false);
                    return;
                }
            }
            else if(GameSetting.Now_ChapterIdx >= 5) {
                if (MonoSave<UData_Info>.main.CheckingFreeContinue()) {
                    ContinuBtns_Free.Show();
                    ContinuBtns_Free.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), true);
                    return;
                }
                else if(MonoSingleton<SavePoint>.instance.RelayUse == 0) {
                    // 광고보고 가능
                    if (AdVideoManager.instance.IsRewardReady() && !MonoSingleton<SavePoint>.instance.IsLastRoom() && MonoSingleton<StageManager>.instance.GetClearPercent() < 50) {
                        ContinuBtns_Ad.Show();
                        ContinuBtns_Ad.SetSpeech(false, ItemType.None, 0, false);
                    }

                    ContinuBtns_Gem.Show();
                    ContinuBtns_Gem.SetGemValue(15);
                    ContinuBtns_Gem.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), false);
                    return;
                } else {
                    ContinuBtns_Gem.Show();
                    ContinuBtns_Gem.SetGemValue(30);
                    ContinuBtns_Gem.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), false);
                    return;
                }
            }
            else {
                // The remaining chapters follow the chapter-1 rules, but the ad grants 70 percent:
                // 10 prisoners gives 7.
                if (MonoSave<UData_Info>.main.CheckingFreeContinue()) {
                    ContinuBtns_Free.Show();
                    ContinuBtns_Free.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), true);
                    return;
                } else if (MonoSingleton<SavePoint>.instance.RelayUse == 0) {
                    var itemCount = MonoSingleton<SavePoint>.instance.GetHelp_Prisoner();
                    if (AdVideoManager.instance.IsRewardReady()) {
                        ContinuBtns_Ad.Show();
                        ContinuBtns_Ad.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), (int)(itemCount * 0.7f), false);
                    }

                    ContinuBtns_Gem.Show();
                    ContinuBtns_Gem.SetGemValue(15);
                    ContinuBtns_Gem.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), itemCount, false);
                    return;
                } else {
                    ContinuBtns_Gem.Show();
                    ContinuBtns_Gem.SetGemValue(30);
                    ContinuBtns_Gem.SetSpeech(false, MonoSingleton<SavePoint>.instance.GetHelp_Item(), MonoSingleton<SavePoint>.instance.GetHelp_Prisoner(), false);
                    return;
                }
            }
        } else {
            ImageContent.anchoredPosition = new Vector2(0f, -105f);
            Desc.SetActive(false);
            ContinuGobj.SetActive(false);
            GOhome.SetActive(true);
        }
    }

    /// <summary>
    /// Calls ShowSpeech on all three buttons, hidden or not, but only when a save exists.
    /// </summary>
    private void ShowContinuSpeech() {
        if (MonoSingleton<SavePoint>.instance.isSaved) {
            ContinuBtns_Free.ShowSpeech();
            ContinuBtns_Ad.ShowSpeech();
            ContinuBtns_Gem.ShowSpeech();
        }
    }

    /// <summary>
    /// Story stages with an index above 10 are treated as boss rooms and write no log. Other story
    /// stages log RelayUse, the delivered hero count and the clear percent. The flag is true when
    /// the stage has never been cleared.
    /// </summary>
    public void Btn_GoHome() {
        if (GameSetting.gameType == GameType.Story) {
            // 보스방에서 패배시
            
            var isBossRoom = false;

            if (GameSetting.Now_StageIdx > 10) {
                isBossRoom = true;
            }

            if (!isBossRoom)
            {
                var isTutorialBoss1 = false;
                if (!MonoSave<UData_Stage>.main.IsClearStage(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx))
                {
                    isTutorialBoss1 = true;
                }


                MonoSave<Udata_Log>.main.SetResult(StageResult.Gameover,
                    GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, MonoSingleton<SavePoint>.instance.RelayUse, Delivery.heroDeliverys.Count,
                    0, isTutorialBoss1, MonoSingleton<StageManager>.instance.GetClearPercent(), 0);
            }
            
        }
            

        // Reached for every game type, whether or not a log was written.
        MonoSingleton<GameManager>.instance.BackLobby();
    }

    public void ContinuGame_Free() {
        // The free-continue allowance is used up only when the button is flagged isRewardFree.
        if (ContinuBtns_Free.isRewardFree) {
            MonoSave<UData_Info>.main.UseContinuTime();
        }

        MonoSingleton<GameManager>.instance.SetContinuGameAnalytics("Free");


        
        MonoSingleton<SavePoint>.instance.RelayGame(ContinuBtns_Free.NowItemType, ContinuBtns_Free.HeroCount);
    }

    public void ContinuGame_Ad() { 
        // Analytics are logged when the button is pressed, before the video plays. The relay
        // itself waits for the RewardVideo callback.
        MonoSingleton<GameManager>.instance.SetContinuGameAnalytics("Ad");

        AdVideoManager.instance.PlayVideo(new EventDelegate(RewardVideo), "Continu");
    }

    public void RewardVideo() {
        MonoSingleton<SavePoint>.instance.RelayGame(ContinuBtns_Ad.NowItemType, ContinuBtns_Ad.HeroCount);
    }

    public void ContinuGame_Gem() {
        // SpendGem's result decides the path: on success, analytics and relay; on failure, the
        // shop opens instead.
        if (MonoSave<UData_Info>.main.SpendGem(ContinuBtns_Gem.Gem, GemLogType.Using_Continu)) {
            MonoSingleton<GameManager>.instance.SetContinuGameAnalytics("Gem");

            MonoSingleton<SavePoint>.instance.RelayGame(ContinuBtns_Gem.NowItemType, ContinuBtns_Gem.HeroCount);
            return;
        }
        else {
            ShopManager.instance.Open(true);
        }
    }
}
