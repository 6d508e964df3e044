/*
 * Drives the lobby's top bar: team level with star progress, gem and gold counts, heart icons with
 * a refill countdown, and the free-reward timer. Start syncs every display once, then starts a
 * coroutine that refreshes hearts and the free-reward text every second. Start also uses the last
 * stage result held in UData_Stage to decide whether to run a tutorial or open a rating prompt or
 * offer. That check runs only when pending stars will not cause a level up. Other lobby code calls
 * the public Refresh_ methods after changing saved values, and Checking_LevelUp after stars are
 * consumed. Start also checks the weekly return bonus (UData_Info.CheckingDayBonusGem).
 */
using UnityEngine;
using UnityEngine.UI;

public class LUI_TopInfo : MonoSingleton<LUI_TopInfo> {

	[SerializeField]
	Animator Anim_Lv;
	[SerializeField]
	Text Text_Lv, Text_LvExp_Prev, Text_LvExp_Center, Text_LvExp_Next;
	[SerializeField]
	RectTransform Rect_ExpBar;

	[SerializeField]
	Transform Trans_Star;

	[SerializeField]
	Image[] Image_Hearts;
	[SerializeField]
	Text Text_HeartText;
	[SerializeField]
	GameObject Gobj_HeartTimeDesc;

	[SerializeField]
	Text Text_Gem;
	[SerializeField]
	Text Text_Gold;

	[SerializeField]
	GameObject UnlimitedIcon;

	[SerializeField]
	Text Text_FreeReward;

	int textNowExp;

	/// <summary>
	/// The static Setting.isLoginTry limits the platform login to one attempt per session; later
	/// lobby loads only refresh the field characters.
	/// </summary>
	void Checking_Platform_Login()
	{
		if (Setting.isLoginTry) {
			MonoSingleton<LB_FieldChars>.instance.Refresh ();
		} else {
			
			GooglePlayManager.instance.Init ();
			StartCoroutine (IEGooglePlayLogin());

			Setting.isLoginTry = true;
		}
	}

	/// <summary>
	/// Characters refresh one second after init, and the leaderboard is set five seconds after
	/// that.
	/// </summary>
	System.Collections.IEnumerator IEGooglePlayLogin()
	{
		yield return new WaitForSeconds (1);
		MonoSingleton<LB_FieldChars>.instance.Refresh ();

		yield return new WaitForSeconds (5);
		GooglePlayManager.instance.SetLeaderBoard ();
	}

	System.Collections.IEnumerator IEIOS()
	{
		yield return new WaitForSeconds (1);
		MonoSingleton<LB_FieldChars>.instance.Refresh ();
	}

	void Start () {
		Checking_Platform_Login ();

		//UISync
		Refresh_Lv ();
		Refresh_Gem ();
		Refresh_Gold ();

		Refresh_Heart ();
		StartCoroutine (IERefresh_Heart ());

		SetUnlimitedHeart ();

		// The weekly return bonus: its static guard keeps it to one check a launch.
		MonoSave<UData_Info>.main.CheckingDayBonusGem ();

		//Tutorial
		int newStage = MonoSave<UData_Stage>.main.GetCheckingNew ();
		if (newStage > 0) {			
			MonoSingleton<StarActionManager>.instance.Play (newStage);
		}

		int nowTeamLevel = MonoSave<UData_Info>.main.GetTeamLevel (-1);
		int nowStar = MonoSave<UData_Stage>.main.GetAllStar ();
		int nextLvNeedStar = MonoSave<UData_Info>.main.GetLevelExp (nowTeamLevel);

		bool isEnoughLv = false;
		// Pending stars from GetCheckingNew count toward the next level. For example, 14 stored
		// plus 2 new against a requirement of 16 counts as enough, so no tutorial or popup is
		// tried.
		if(nextLvNeedStar <= nowStar + newStage){
			isEnoughLv = true;
		}

		if (!isEnoughLv) {

			bool isTutorial = MonoSingleton<LobbyTutorial>.instance.CheckingTutorial ();
			if (!isTutorial) {


				if (newStage > 0 && MonoSave<UData_Stage>.main.lastResult == StageResult.Clear && MonoSave<UData_Stage>.main.lastStageInfo != null) {
					// Clearing chapter 1 stage 1 asks for a store rating; clearing the first stage
					// of chapter 2 or later opens the remove-ads offer.
					if (MonoSave<UData_Stage>.main.lastStageInfo.Chapter == 1 && MonoSave<UData_Stage>.main.lastStageInfo.Stage == 1) {

						MonoSingleton<LB_ConfirmPopup>.instance.GetItem ().Show (LoadTextData.Get_UI (103), new EventDelegate (GoAppStore), null, 42);
					} else if (MonoSave<UData_Stage>.main.lastStageInfo.Stage == 1 && MonoSave<UData_Stage>.main.lastStageInfo.Chapter >= 2) {
						MonoSingleton<RecommendedManager>.instance.Open (RecommendeType.RemoveAds);
					}

				} else if (MonoSave<UData_Stage>.main.lastResult == StageResult.Gameover && MonoSave<UData_Stage>.main.lastStageInfo.Chapter >= 3) {
					MonoSingleton<RecommendedManager>.instance.Open (RecommendeType.BoostPack);
				}
			}
		}

		//previous stage btn popup true
		if (MonoSave<UData_Stage>.main.lastResult == StageResult.Clear && MonoSave<UData_Stage>.main.lastStageInfo.Stage == 6) {
			// The wait is longer when a star animation was started above.
			if (newStage == 0) {
				Invoke ("NextStage", 1.5f);
			} else {
				Invoke ("NextStage", 2.5f);
			}
		}

		//광고 
		if (MonoSave<UData_Stage>.main.lastResult == StageResult.Clear && GameSetting.Now_ChapterIdx != 0) {
			AdmobManager.instance.Show_FrontBanner ();
		}
	}

	public void NextStage(){
		if (UData_Stage.LastSelectedChapter == MonoSave<UData_Stage>.main.lastStageInfo.Chapter) {
			MonoSingleton<StageComposition>.instance.SCRight ();
		}			
	}

	public void GoAppStore()
	{
		Application.OpenURL ("market://details?id=" + Application.identifier);
	}

	#region Lv
	public void Refresh_Lv(){
		//value
		int nowTeamLevel = MonoSave<UData_Info>.main.GetTeamLevel(-1);

		Text_Lv.text = nowTeamLevel.ToString ();

		int nowStar = MonoSave<UData_Stage>.main.GetAllStar ();
		int nextLvNeedStar = MonoSave<UData_Info>.main.GetLevelExp (nowTeamLevel);
		// GetLevelExp returns int.MaxValue at the top level. In that case the bar is filled and
		// only the centre label changes.
		if (nextLvNeedStar == int.MaxValue) {
			Text_LvExp_Center.text = "Max";

			Rect_ExpBar.localScale = Vector3.one;
		} else {
			// Progress is shown within the current level: both counts are offset by the previous
			// level's requirement. With 10 needed for this level, 25 for the next and 16 owned,
			// the labels read 6 / 15 and the bar scale is 0.4.
			int prevLvNeedStar = MonoSave<UData_Info> .main.GetLevelExp (nowTeamLevel - 1);

			nextLvNeedStar -= prevLvNeedStar;
			nowStar -= prevLvNeedStar;

			Text_LvExp_Prev.text = nowStar.ToString ();
			textNowExp = nowStar;
			Text_LvExp_Center.text = "/";
			Text_LvExp_Next.text = nextLvNeedStar.ToString ();

			float scale = nowStar / (float)nextLvNeedStar;
			Rect_ExpBar.localScale = new Vector3 (scale, 1, 1);
		}
	}

	public void SetUnlimitedHeart(){
		if (MonoSave<UData_Info>.main.IsHeartUnlimited ()) {
			
			for(int i = 0; i < Image_Hearts.Length; i++){
				Image_Hearts [i].gameObject.SetActive (false);
			}

			UnlimitedIcon.SetActive (true);
		}
	}

	/// <summary>
	/// Changes only the label and textNowExp, not saved data; Checking_LevelUp later rewrites the
	/// label from the saved total.
	/// </summary>
	public void TempAdd_LvExp(){
		textNowExp++;
		Text_LvExp_Prev.text = textNowExp.ToString ();
		Anim_Lv.Play ("Get");
	}

	public void Checking_LevelUp()
	{
		// The level is read before and after SetCheckingNewNOld consumes pending stars, and the
		// level-up popup opens only when the two differ.
		int nowTeamLevel = MonoSave<UData_Info>.main.GetTeamLevel(-1);

		//별 소모
		MonoSave<UData_Stage>.main.SetCheckingNewNOld ();

		int laterTeamLevel = MonoSave<UData_Info>.main.GetTeamLevel(-1);

		Refresh_Lv ();

		if(nowTeamLevel != laterTeamLevel){
			MonoSingleton<TeamLevelInfo>.instance.OpenLevelup ();
			MonoSingleton<SetSubBtn>.instance.Checking ();
		}
	}
		
	#endregion

	#region Animation
	public Vector3 GetStarPos()
	{
		return Trans_Star.position;
	}
	#endregion

	#region Gem
	public void Refresh_Gem(){
		Text_Gem.text = MonoSave<UData_Info>.main.Gem.ToString ();
	}
	#endregion

	#region Gold
	public void Refresh_Gold(){
		Text_Gold.text = MonoSave<UData_Info>.main.Gold.ToString ();
	}
	#endregion

	#region Heart

	public void Refresh_Heart(){
		// These update the saved heart state for elapsed time before it is read.
		MonoSave<UData_Info>.main.CheckingHeartSpend ();
		MonoSave<UData_Info>.main.CheckingHeartTime ();

		//hear Image
		int nowHeart = MonoSave<UData_Info>.main.Heart;
		for (int i = 0; i < Image_Hearts.Length; i++) {
			if (nowHeart > i) {
				Image_Hearts [i].color = Color.white;
			} else {
				Image_Hearts [i].color = new Color (0.3f, 0.3f, 0.3f, 1);
			}
		}

		//timeText
		if (nowHeart >= 3) {
			// The timer is hidden at three or more hearts. Below that it is shown only while
			// seconds remain.
			Gobj_HeartTimeDesc.SetActive (false);
		} else {
			int sec = MonoSave<UData_Info>.main.GetHeartRemainingSec ();
			if (sec > 0) {
				Gobj_HeartTimeDesc.SetActive (true);

				// 125 seconds gives min 2 and sec 5, shown as 02:05.
				int min = (int)(sec / 60f);
				sec = sec - (min * 60);
				Text_HeartText.text = StringMaker.Append (min.ToString ("00"), ":", sec.ToString ("00"));
			}
		}
	}

	public void Refresh_FreeReward(){

		if (MonoSave<UData_Info>.main.CheckingFreeReward()) {
			Text_FreeReward.text = "Free\nReward";
		} else {
			int sec = MonoSave<UData_Info>.main.GetFreeRewardRemainingSec ();
			if (sec > 0) {
				// 3725 seconds gives hour 1, min 2, sec 5, shown as 01:02:05.
				int hour = (int)(sec / 3600f);
				int min = ((sec - (hour * 3600)) / 60);
				sec = sec - (min * 60) - (hour * 3600);

				Text_FreeReward.text = StringMaker.Append (hour.ToString ("00"), ":", min.ToString ("00"), ":", sec.ToString ("00"));
			}else{
				Text_FreeReward.text = "00:00:00";
			}
		}
	}

	System.Collections.IEnumerator IERefresh_Heart()
	{
		// Loops until the GameObject is deactivated or destroyed.
		while (true) {
			yield return new WaitForSeconds (1);
			Refresh_Heart ();
			Refresh_FreeReward ();
		}
	}

	public void TestHeart()
	{
		MonoSave<UData_Info> .main.SpendHeart(1);
		Refresh_Heart ();
	}
	#endregion

	public void ShowTeamLevel()
	{
		MonoSingleton<TeamLevelInfo>.instance .Open ();
	}

	public void ShowShop()
	{		
		ShopManager.instance.Open (false);
	}
}
