/*
 * Keeps one persistent shop panel that copies store products into its item list, decides which
 * items to show, and applies each purchase or social reward. Opening runs SetInappList, refreshes
 * the gem text, then SetItemActive, in that order, because items still at ItemIdx zero or below
 * are hidden. PaymentOfItem logs the purchase, grants gems and the pack's effect, and then
 * refreshes or closes this panel and related popups. The isOnlyGem flag set by Open hides the
 * three bundle packs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {
	[SerializeField] GameObject Panel;
	[SerializeField] Text Text_Gem;
	[SerializeField] Animator thisAnim;

	public static ShopManager instance;
	public List<ShopItem> ProductItems;

	bool isOnlyGem = false;
	static Dictionary<string, int> FaceBookCatologDBList;


	public bool isShow() { return Panel.activeSelf; }

	/// <summary>
	/// A later copy destroys only this component and returns, so the first instance stays the one
	/// reached through instance across scene loads.
	/// </summary>
	private void Awake() {
		if (instance != null) {
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	public void SetItemActive() {
		for (int i = 0; i < ProductItems.Count; i++) {
			// SetInappList sets ItemIdx to 1 for items matched to a store product; an item still
			// at zero or below is hidden whatever its type.
			if (ProductItems[i].Info.ItemIdx <= 0) {
				ProductItems[i].Hide();
				continue;
			}

			switch(ProductItems[i].Info.Type) {
			case ShopItemType.package_remove_ads:
				if (isOnlyGem) ProductItems[i].Hide();
				else if (UData_Info.main.IsRemoveAds()) ProductItems[i].Hide();
				else ProductItems[i].Show();
				break;
			case ShopItemType.package_heart:
				if (isOnlyGem) ProductItems[i].Hide();
				else if (UData_Info.main.IsHeartUnlimited()) ProductItems[i].Hide();
				else ProductItems[i].Show();
				break;
			case ShopItemType.Facebook:
				if (UData_Info.main.IsFacebookLike()) ProductItems[i].Hide();
				else ProductItems[i].Show();
				break;
			case ShopItemType.Twitter:
				if (UData_Info.main.IsTwitterShare()) ProductItems[i].Hide();
				else ProductItems[i].Show();
				break;
			// Unlike the other packs, which hide once owned, the boost pack stays visible and is
			// only locked or unlocked by IsPossibleBoostPack.
			case ShopItemType.package_boost:
				if (isOnlyGem) ProductItems[i].Hide();
				else {
					ProductItems[i].Show();
					if (UData_Info.main.IsPossibleBoostPack()) ProductItems[i].Unlock();
					else ProductItems[i].Lock();
				}
				break;
			default:
				ProductItems[i].Show();
				break;
			}
		}
	}

	public void SetOnEnable() {
		SetInappList();
		Text_Gem.text = UData_Info.main.Gem.ToString();
		SetItemActive();
	}

	/// <summary>
	/// The mode is stored before SetOnEnable so SetItemActive sees it; the Escape action and lobby
	/// hiding are added only outside gameplay, and Close removes them under the same check.
	/// </summary>
	public void Open(bool _onlyGem = false) {
		isOnlyGem = _onlyGem;
		Panel.SetActive(true);

		SetOnEnable();
		thisAnim.Play(AnimHash.Show, 0, 0);
		
		if (GameSetting.isGaming == false) {
			EscapeKey.instance.AddAction(new EventDelegate(Close));
			LobbyManager.instance.HideFieldAndBackground();
		}
	}
	public void Close() {
		// Only the hide animation plays here; Panel stays active until Hide is called.
		thisAnim.Play(AnimHash.Hide, 0, 0);
		if (GameSetting.isGaming == false) {
			EscapeKey.instance.RemoveAction();
			LobbyManager.instance.ShowFieldAndBackground();
		}
	}

	public void SetInappList() {
		// With no store controller nothing is remapped, so prices and ItemIdx keep their earlier
		// values.
		if (GoogleInapp.m_StoreController == null) return;

		foreach (var item in GoogleInapp.m_StoreController.products.all) {
			ShopItemType Type = ShopItemType.none;
			// Store ids not listed here leave Type as none, which can only match a list item whose
			// type is also none.
			switch (item.definition.id) {
			case "gem_0":
				Type = ShopItemType.gem_0;
				break;
			case "gem_1":
				Type = ShopItemType.gem_1;
				break;
			case "gem_2":
				Type = ShopItemType.gem_2;
				break;
			case "gem_3":
				Type = ShopItemType.gem_3;
				break;
			case "gem_4":
				Type = ShopItemType.gem_4;
				break;
			case "gem_5":
				Type = ShopItemType.gem_5;
				break;
			case "gem_6":
				Type = ShopItemType.gem_6;
				break;
			case "package_boost":
				Type = ShopItemType.package_boost;
				break;
			case "package_heart":
				Type = ShopItemType.package_heart;
				break;
			case "package_remove_ads":
				Type = ShopItemType.package_remove_ads;
				break;
			}

			// Only the first item of the matching type is updated; a store product "gem_2" gives
			// the first gem_2 item ItemIdx 1, its ISO currency code and its localized price
			// string.
			for (int i = 0; i < ProductItems.Count; i++) {
				if (Type == ProductItems[i].Info.Type) {
					ProductItems[i].Info.ItemIdx = 1;
					ProductItems[i].Info.currency = item.metadata.isoCurrencyCode;
					ProductItems[i].Info.price = item.metadata.localizedPriceString;
					break;
				}
			}
		}
	}


	public void Hide() {
		Panel.SetActive(false);
	}

	public ShopProductInfo GetTypeToInfo(ShopItemType _type) {
		for (int i = 0; i < ProductItems.Count; i++) {
			if (ProductItems[i].Info.Type == _type) {
				return ProductItems[i].Info;
			}
		}
		return ShopProductInfo.Null;
	}
	public ShopItem GetShopItem(ShopItemType _type) {
		for (int i = 0; i < ProductItems.Count; i++) {
			if (ProductItems[i].Info.Type == _type) {
				return ProductItems[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Since SetInappList gives every matched item ItemIdx 1, a lookup of 1 returns the first
	/// store-backed item in list order.
	/// </summary>
	public ShopItem GetItemIdxToShopItem(int _itemSeq) {
		for (int i = 0; i < ProductItems.Count; i++) {
			if (ProductItems[i].Info.ItemIdx == _itemSeq) {
				return ProductItems[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Analytics errors are swallowed so the reward below still runs; the event is logged even when
	/// a social reward is later refused.
	/// </summary>
	public ShopItemType PaymentOfItem(ShopItem _item) {
		try {
			Firebase.Analytics.FirebaseAnalytics.LogEvent("payment",
				new Firebase.Analytics.Parameter("TeamLv", GameSetting.HeroTeamLevel.ToString()),
				new Firebase.Analytics.Parameter("Type", _item.Info.Type.ToString()),
				new Firebase.Analytics.Parameter("nChapter", (long)UData_Stage.main.GetLastClearChapter()));
		} catch { }


		switch (_item.Info.Type) {
		case ShopItemType.gem_0:
		case ShopItemType.gem_1:
		case ShopItemType.gem_2:
		case ShopItemType.gem_3:
		case ShopItemType.gem_4:
		case ShopItemType.gem_5:
		case ShopItemType.gem_6:
			UData_Info.main.GainGem(_item.Info.intValue, GemLogType.Buy_Shop);
			if (isShow()) SetOnEnable();
			break;

		case ShopItemType.package_remove_ads:
			if (RecommendedManager.instance.isShow) RecommendedManager.instance.Close();

			UData_Info.main.GainGem(_item.Info.intValue, GemLogType.Buy_Shop);
			UData_Info.main.SetOnRemoveAds();
			if (isShow()) SetOnEnable();
			break;

		case ShopItemType.package_heart:
			// The heart flag on the recommended popup is cleared before closing it, unlike the
			// other packs, which simply close it.
			if (RecommendedManager.instance.isShow) {
				RecommendedManager.instance.isEndToShowHeartPop = false;
				RecommendedManager.instance.Close();
			}

			UData_Info.main.GainGem(_item.Info.intValue, GemLogType.Buy_Shop);
			UData_Info.main.SetOnHeartUnlimited();
			if (GameSetting.isGaming == false) LUI_TopInfo.instance.SetUnlimitedHeart();
			if (isShow()) SetOnEnable();
			break;

		case ShopItemType.package_boost:
			if (RecommendedManager.instance.isShow) RecommendedManager.instance.Close();

			UData_Info.main.GainGem(_item.Info.intValue, GemLogType.Buy_Shop);
			UData_Info.main.SetAddGPNumber();

			// During gameplay the shop only refreshes; in the lobby it closes and the prison panel
			// opens unless already open.
			if (GameSetting.isGaming) {
				if (isShow()) SetOnEnable();
			} else {
				if (isShow()) Close();
				if (PrisonManager.instance.isOpen == false) PrisonManager.instance.Open();
			}
			break;

		// Social rewards are one-time: once claimed, the method returns before granting anything.
		case ShopItemType.Facebook:
			if (UData_Info.main.IsFacebookLike()) return _item.Info.Type;
			UData_Info.main.GainGem(_item.Info.intValue, GemLogType.Gain_FaceBook);
			UData_Info.main.SetOnFacebook();
			if (isShow()) SetOnEnable();
			break;

		case ShopItemType.Twitter:
			if (UData_Info.main.IsTwitterShare()) return _item.Info.Type;
			UData_Info.main.GainGem(_item.Info.intValue, GemLogType.Gain_Twitter);
			UData_Info.main.SetOnTwitter();
			if (isShow()) SetOnEnable();
			break;
		}
		// Types not handled above grant nothing but are still returned.
		return _item.Info.Type;
	}
}
