/*
 * Persistent manager that starts a run. StartGame records the game type, chapter and stage, then
 * dispatches to the normal or endless setup. Each setup resets the run's shared GameSetting values
 * and fills in missions, map XML and the difficulty value. It then resets the time scale and loads
 * the Stage scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LB_GameManager : MonoBehaviour {
    public static LB_GameManager instance;

    public string Key;
    
    float UnlimitedHeartTime;

    [HideInInspector]
    public int Chapter;
    [HideInInspector]
    public int Stage;
    /// <summary>
    /// Waits half a second, then asks StageComposition to show stage selection.
    /// </summary>
    System.Collections.IEnumerator ShowStageSelet() {
        yield return new WaitForSeconds(0.5f);
        StageComposition.instance.ShowStageSelect();
    }

    /// <summary>
    /// The first instance survives scene loads; any later copy destroys its own object, so instance
    /// always points at the first.
    /// </summary>
    private void Awake() {
        if (instance != null) {
            Destroy(this.gameObject);
            return;
        }
        instance = GetComponent<LB_GameManager>();
        DontDestroyOnLoad(this.gameObject);
    }


    public void StartGame(int _idx, int _subIdx, GameType _gType = GameType.Base, bool _isFirst = false) {

        GameSetting.gameType = _gType;

        Chapter = _idx;
        Stage = _subIdx;

        switch (GameSetting.gameType) {
            case GameType.Base:
            default:
                SetStartGame();
                break;
            case GameType.Unlimited:
                SetStartGame_Unlimited();
                break;
        }
    }
    public void SetStartGame() {
        // Stage data comes from the table built by LoadSCData.Init, which must have run first.
        SCStruct _tempSCS = LoadSCData.GetItem(Chapter, Stage);

        GameSetting.gameType = GameType.Base;

        GameSetting.Now_ChapterIdx = Chapter;
        GameSetting.Now_StageIdx = Stage;
        GameSetting.result = GameResult.None;
        GameSetting.returnType = LobbyReturnType.None;
        GameSetting.SumGold = 0f;

        GameSetting.HeroTeamLevel = MonoSave<UData_Info>.main.GetTeamLevel();

        for (int i = 0; i < 3; i++) {
            GameSetting.Missions[i] = new StageMission(_tempSCS.missions[i].idx, _tempSCS.missions[i].value);
        }

        // Delivery.Ready supplies the hero count for the run before the scene loads.
        GameSetting.StartHeroCount = Delivery.Ready();

        // Records the attempt in the saved stage data before the scene changes.
        MonoSave<UData_Stage>.main.TryStage(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx);

        // Chapter is logged one-based while stage is logged as stored; analytics errors are
        // swallowed, so logging cannot stop the run from starting.
        int chap = GameSetting.Now_ChapterIdx + 1;
        try {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("sEnter",
                new Firebase.Analytics.Parameter("Chapter", chap.ToString()),
                new Firebase.Analytics.Parameter("Stage", GameSetting.Now_StageIdx.ToString()),
                new Firebase.Analytics.Parameter("TeamLv", GameSetting.HeroTeamLevel.ToString())
            );
        }
        catch {}


        // Stages above 10 use a fixed value of 1: stage 11 gets 1f whatever its data says, while
        // stage 3 gets its cpr attribute.
        if (GameSetting.Now_StageIdx > 10) {
            GameSetting.StageCPR = 1f;
        }
        else {
            GameSetting.StageCPR = _tempSCS.CPR;
        }
        GameSetting.Missions[0] = _tempSCS.missions[0];
        GameSetting.Missions[1] = _tempSCS.missions[1];
        GameSetting.Missions[2] = _tempSCS.missions[2];
        GameSetting.mapXmlData = _tempSCS.GetMapData();


        Time.timeScale = 1f;
        StartCoroutine(LoadSceneAsyncByName("Stage", OnLoadLevelProgressUpdate));
    }
    public void SetStartGame_Unlimited() {

        GameSetting.gameType = GameType.Unlimited;

        GameSetting.Now_ChapterIdx = Chapter;
        GameSetting.Now_StageIdx = Stage;
        GameSetting.result = GameResult.None;
        GameSetting.returnType = LobbyReturnType.None;
        GameSetting.SumGold = 0f;

        GameSetting.HeroTeamLevel = MonoSave<UData_Info>.main.GetTeamLevel();

        GameSetting.StartHeroCount = Delivery.Ready();
        // All three slots hold the same kill-all mission with a target of 0.
        GameSetting.Missions[0] = new StageMission((int)MissionType.M3_AllMonsKill, 0);
        GameSetting.Missions[1] = new StageMission((int)MissionType.M3_AllMonsKill, 0);
        GameSetting.Missions[2] = new StageMission((int)MissionType.M3_AllMonsKill, 0);

        // Endless runs always start at floor 0 and take the difficulty value for that floor.
        GameSetting.Now_UDG_Floor = 0;

        GameSetting.StageCPR = UDG_UInfo.GetFloorToCTR(GameSetting.Now_UDG_Floor);

        GameSetting.mapXmlData = LoadSCData.GetUnlimitedMap();

        Time.timeScale = 1f;
        StartCoroutine(LoadSceneAsyncByName("Stage", OnLoadLevelProgressUpdate));
    }
    public IEnumerator LoadSceneAsyncByName(string nextLevel, ProgressDelegate progressDelegate) {
        AsyncOperation async = SceneManager.LoadSceneAsync(nextLevel, LoadSceneMode.Single);
        
        while (!async.isDone) {
            progressDelegate(async.progress);
            // Activation is held until progress passes 0.8. Unity stops loading at 0.9 while
            // activation is off, so the scene switches once loading reaches that point. The
            // delegate receives every progress value.
            async.allowSceneActivation = (async.progress > 0.8f);

            yield return null;
        }
    }
    void OnLoadLevelProgressUpdate(float progress) {
    }

    public delegate void ProgressDelegate(float progress);
}
