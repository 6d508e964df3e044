/*
 * One upgrade row in the shop, chosen by Type. SetUI writes its description and level against a
 * fixed cap, and SetPriceUI prices the row and grays it when it is maxed or unaffordable. Upgrade
 * presses go to UDG_UInfo. The same component also serves as the ad row, whose Btn_Ads grants
 * AdsSoul souls through a rewarded video.
 */
using UnityEngine;
using UnityEngine.UI;

public class UDG_LeveupItem : MonoBehaviour {
	[SerializeField] private Image Image_Btn;
	[SerializeField] private Image Image_Soul;

	[SerializeField] private Text Text_Desc;
	[SerializeField] private Text Text_Number;
	[SerializeField] private Text Text_Price;
	[SerializeField] private UDG_UpgradeType Type;

	[SerializeField] private Material grayscale;

	private void Start() {
		SetUI();
	}
	

	public void SetUI() {
		switch (Type) {
			case UDG_UpgradeType.Up_HeroAtt:
				// Descriptions scale the stored level: attack and HP by 5, skill by 10 and soul
				// bonus by 7, so attack level 4 reads "20". The caps after "/" are fixed text, and
				// IsMaxLevel decides the real limit.
				Text_Desc.text = LoadTextData.Get_Common(96, (MonoSingleton<UDG_UInfo>.instance.HeroAtt * 5f).ToString());
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.HeroAtt + "/" + 50;
				break;
			case UDG_UpgradeType.Up_HeroHp:
				Text_Desc.text = LoadTextData.Get_Common(97, (MonoSingleton<UDG_UInfo>.instance.HeroHp * 5f).ToString());
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.HeroHp + "/" + 50;
				break;
			case UDG_UpgradeType.Up_SkillLevel:
				Text_Desc.text = LoadTextData.Get_Common(98, (MonoSingleton<UDG_UInfo>.instance.SkillLevel * 10f).ToString());
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.SkillLevel + "/" + 30;
				break;
			case UDG_UpgradeType.Up_ScoreBonus:
				Text_Desc.text = LoadTextData.Get_Common(99, MonoSingleton<UDG_UInfo>.instance.ScoreBonus.ToString());
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.ScoreBonus + "/100";
				break;
			case UDG_UpgradeType.Up_SoulBonus:
				Text_Desc.text = LoadTextData.Get_Common(100, (MonoSingleton<UDG_UInfo>.instance.SoulBonus * 7f).ToString());
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.SoulBonus + "/" + 25;
				break;
			case UDG_UpgradeType.Up_SkillBlank:
				Text_Desc.text = LoadTextData.Get_Common(101, MonoSingleton<UDG_UInfo>.instance.SkillBlank.ToString());
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.SkillBlank + "/2";
				break;
			case UDG_UpgradeType.Up_HeroCount:
				// In this row the description shows heroes owned against MaxHero, and the number
				// shows MaxHero against 20.
				Text_Desc.text = LoadTextData.Get_Common(103, MonoSingleton<HeroManager>.instance.AllCount() + "/" + MonoSingleton<UDG_UInfo>.instance.MaxHero);
				Text_Number.text = MonoSingleton<UDG_UInfo>.instance.MaxHero + "/20";
				break;
		}
		SetPriceUI();
	}

	public void SetAds() {
		Text_Desc.text = LoadTextData.Get_Common(104, MonoSingleton<UDG_Levelup>.instance.AdsSoul.ToString());
	}

	public void SetPriceUI() {
		if (MonoSingleton<UDG_UInfo>.instance.IsMaxLevel(Type)) {
			Text_Price.text = "Max";
			SetLockBtn(true);
		}
		else {
			// "N0" adds group separators and no decimals, for example 1500 as "1,500" in an
			// English culture.
			Text_Price.text = MonoSingleton<UDG_UInfo>.instance.GetUpgradePrice(Type).ToString("N0");

			if (MonoSingleton<UDG_UInfo>.instance.GetUpgradePrice(Type) <= MonoSingleton<UDG_UInfo>.instance.NowSoul) {
				SetLockBtn(false);
			}
			else {
				SetLockBtn(true);
			}
		}
	}

	private void SetLockBtn(bool _isLock = false) {
		if (_isLock) {
			Image_Btn.material = grayscale;
			Image_Soul.material = grayscale;
		}
		else {
			Image_Btn.material = null;
			Image_Soul.material = null;
		}
	}

	public void Btn_Upgrade() {
		// All rows refresh after a successful upgrade, because the spent souls may make other rows
		// unaffordable.
		if(MonoSingleton<UDG_UInfo>.instance.Upgrade(Type)) {
			SetUI();
			MonoSingleton<UDG_Levelup>.instance.SetAllPriceUI();
			SoundManager.instance.PlayOneShot(77);
		}
	}

	public void Btn_Ads() {
		// Readiness is checked again at press time, not only when SetAds showed the offer.
		if (!AdVideoManager.instance.IsRewardReady()) {
			return;
		}

		AdVideoManager.instance.PlayVideo(new EventDelegate(AdsReward), "UDG_Soul");
	}

	private void AdsReward() {
		MonoSingleton<UDG_Levelup>.instance.PlayAds = true;
		// AdsSoul is read when the reward arrives, so it uses the floor at that moment. PlayAds is
		// set first so that a later SetAds keeps the offer hidden.
		MonoSingleton<UDG_UInfo>.instance.GainSoul(MonoSingleton<UDG_Levelup>.instance.AdsSoul);
		MonoSingleton<UDG_Levelup>.instance.SetAllPriceUI();

		gameObject.SetActive(false);
	}
}
