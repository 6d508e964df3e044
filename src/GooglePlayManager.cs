/*
 * Persistent link to the Google Play game services: sign-in, achievements, leaderboards and the
 * cloud save. CheckingLogin signs in at the intro and calls back either way; the result is kept in
 * PlayerPrefs GLoginTrue, so after a refused or ended sign-in later launches skip the check until
 * Login is pressed again. SaveToCloud stores the progress that GoogleSaveClass gathers, and
 * LoadFromCloud puts a stored one back into every save, records the time for the settings popup's
 * load delay and reloads the lobby to show it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayGamesServices;

public class GooglePlayManager : MonoBehaviour
{
    public static GooglePlayManager instance;

    /// <summary>
    /// Name of the saved game in the cloud; there is one per player.
    /// </summary>
    private const string SaveName = "GoogleSaveClass";
    private const string LoginTrue = "GLoginTrue";

    public bool isLogin
    {
        get { return PlayGames.IsSignedIn; }
    }

    /// <summary>
    /// The first instance survives scene loads, the Intro scene's reloads included; any later copy
    /// destroys its own object, so instance always points at the first.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// The lobby's first visit: signs in again if the intro check did not, unless the player ended
    /// the sign-in.
    /// </summary>
    public void Init()
    {
        if (!isLogin && PlayerPrefs.GetInt(LoginTrue, 1) == 1)
            PlayGames.SignIn(SetLoginResult);
    }

    public void CheckingLogin(EventDelegate _onDone)
    {
        PlayGames.SignIn(isOk =>
        {
            SetLoginResult(isOk);
            if (_onDone != null)
                _onDone();
        });
    }

    public void Login()
    {
        PlayGames.SignIn(SetLoginResult);
    }

    public void Logout()
    {
        PlayGames.SignOut();
        SetLoginResult(false);
    }

    private void SetLoginResult(bool _isOk)
    {
        PlayerPrefs.SetInt(LoginTrue, _isOk ? 1 : 0);
        PlayerPrefs.Save();
    }

    #region 업적, 리더보드
    public void OnePointIncressAchievement(string _id)
    {
        PlayGames.IncrementAchievement(_id, 1);
    }

    public void ShowAchievement()
    {
        if (!isLogin) Login();
        PlayGames.ShowAchievements();
    }

    public void ShowLeaderboard()
    {
        if (!isLogin) Login();
        PlayGames.ShowLeaderboard(GPGSIds.leaderboard_stars);
    }

    public void ShowLeaderboard_UDG()
    {
        if (!isLogin) Login();
        PlayGames.ShowLeaderboard(GPGSIds.leaderboard_unlimited);
    }

    /// <summary>
    /// Posts the team's acknowledged stars.
    /// </summary>
    public void SetLeaderBoard()
    {
        PlayGames.ReportScore(GPGSIds.leaderboard_stars, MonoSave<UData_Stage>.main.GetAllStar());
    }

    /// <summary>
    /// Posts the endless dungeon's best score, then shows the board when asked.
    /// </summary>
    public void SetLeaderBoard_UDG(bool _isShow)
    {
        PlayGames.ReportScore(GPGSIds.leaderboard_unlimited, MonoSave<UData_Stage>.main.UnDG.BestScore);
        if (_isShow)
            ShowLeaderboard_UDG();
    }
    #endregion

    #region 클라우드 저장
    /// <summary>
    /// With _isAlert, an alert tells the result and the stars saved.
    /// </summary>
    public void SaveToCloud(bool _isAlert)
    {
        GoogleSaveClass _data = new GoogleSaveClass();
        _data.ReadySaveData();
        bool _isOk = PlayGames.SaveGame(SaveName, _data.GetByteArray());

        if (_isAlert)
            MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(_isOk ? "Saved to the cloud." : "Cloud save failed.",
                StringMaker.Append("Stars : ", _data.GetAllStar().ToString()), 42);
    }

    public void LoadFromCloud()
    {
        byte[] _bytes = PlayGames.LoadGame(SaveName);
        GoogleSaveClass _data = _bytes == null ? null : GoogleSaveClass.LoadData(_bytes);
        if (_data == null)
        {
            MonoSingleton<LB_AlertPopups>.instance.GetItem().Show("No cloud save.", 42);
            return;
        }

        MonoSave<UData_Info>.main.LoadStruct(_data.Info);
        MonoSave<UData_Info>.main.Save();

        MonoSave<UData_Hero>.main.Items = _data.Hero;
        MonoSave<UData_Hero>.main.Skin_Hat = _data.Skin_Hat;
        MonoSave<UData_Hero>.main.Save();

        MonoSave<UData_Stage>.main.Items = _data.Stage;
        MonoSave<UData_Stage>.main.UnDG = _data.UnDG;
        MonoSave<UData_Stage>.main.Save();

        MonoSave<Udata_Log>.main.Data = _data.Data;
        MonoSave<Udata_Log>.main.StageFixedLv = _data.StageFixedLv;
        MonoSave<Udata_Log>.main.Save();

        PlayerPrefs.SetString(SettingPopup.LoadCloud, UnbiasedTime.Instance.Now().ToString());
        PlayerPrefs.Save();

        SceneManager.LoadScene("NewLobby");
    }
    #endregion
}
