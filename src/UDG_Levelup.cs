/*
 * Endless-dungeon shop shown between floors. Open shows it, refreshes every price and the ad
 * offer, and fades the music. Upgrade rows are UDG_LeveupItem objects, while the four slot rows
 * (Force, Shield, Heart, Hero) are handled here through index-matched arrays. Each purchase spends
 * souls held in UDG_UInfo and then refreshes all prices, since it changes what is affordable.
 * Close offers a floor jump or moves straight to the next room, then restores the music.
 */
using UnityEngine;
using UnityEngine.UI;

public class UDG_Levelup : MonoSingleton<UDG_Levelup> {
	[SerializeField] private GameObject Gobj_Inner;
	[SerializeField] private UDG_LeveupItem[] levelUpItems;
	[SerializeField] private UDG_LeveupItem AdsItem;

	/// <summary>
	/// Entries 0 to 3 of these four arrays belong to Force, Shield, Heart and Hero, in that order,
	/// so each array must hold at least four elements.
	/// </summary>
	[SerializeField] private Text[] Text_ItemNumbers;
	[SerializeField] private Text[] Text_ItemPrice;
	[SerializeField] private Image[] Image_Soul;
	[SerializeField] private Image[] Image_Btns;

	[SerializeField] private Material grayScale;

	/// <summary>
	/// AdsReward sets this flag. While it is true, SetAds keeps the ad offer hidden.
	/// </summary>
	public bool PlayAds = false;

	public int AdsSoul {
		get {
			// The reward starts at 300 and grows by 10 souls per floor, capped at 2000. Floor 20
			// gives 500, and floor 170 and above give 2000.
			int _nowLevel = 300 + (GameSetting.Now_UDG_Floor * 10);
			if (_nowLevel > 2000) {
				_nowLevel = 2000;
			}
            return _nowLevel;
        }
	}

	public void Open() {
		Gobj_Inner.SetActive(true);
		SetAllPriceUI();

		SetAds();
		SoundManager.instance.BGM_FadeOut();
		SoundManager.instance.PlayOneShot(28);
    }

	/// <summary>
	/// The first chain checks floor depth, ad readiness and earlier use. The second chain can only
	/// hide the offer, using soul thresholds that loosen with depth. For example, floor 60 with 650
	/// souls keeps the offer, as floors 50 to 99 hide it only over 700.
	/// </summary>
	public void SetAds() {
		bool _isOpen = true;
		if (GameSetting.Now_UDG_Floor <= 5) {
			_isOpen = false;
		}
		else if (!AdVideoManager.instance.IsRewardReady()) {
			_isOpen = false;
		}
		else if (PlayAds) {
			_isOpen = false;
		}

		if(GameSetting.Now_UDG_Floor >= 100 && MonoSingleton<UDG_UInfo>.instance.NowSoul > 1000) {
			_isOpen = false;
		}
		else if (GameSetting.Now_UDG_Floor >= 50 && GameSetting.Now_UDG_Floor < 100 && MonoSingleton<UDG_UInfo>.instance.NowSoul > 700) {
			_isOpen = false;
		}else if(GameSetting.Now_UDG_Floor < 50 && MonoSingleton<UDG_UInfo>.instance.NowSoul > 600) {
			_isOpen = false;
		}

		if (_isOpen) {
			AdsItem.gameObject.SetActive(true);
			AdsItem.SetAds();
		}else {
			AdsItem.gameObject.SetActive(false);
		}
	}

	public void Close() {
		Gobj_Inner.SetActive(false);

		
		// The 30-floor jump is checked first, so it wins when both jumps apply. Each popup gets
		// its jump call and SetNextRoom as its two callbacks, plus the matching point and soul
		// cost. Without a jump, the next room starts at once.
		if (MonoSave<UData_Stage>.main.UnDG.CheckingJumping2(GameSetting.Now_UDG_Floor)) {
            MonoSingleton<ConfirmPopup>.instance.Show(
				LoadTextData.Get_Common(105, 30.ToString()), 
				new EventDelegate(MonoSingleton<UnlimitedData>.instance.SetJumping2), 
				new EventDelegate(MonoSingleton<UnlimitedData>.instance.SetNextRoom)
				);
            MonoSingleton<ConfirmPopup>.instance.SetUDGJumping(
				MonoSingleton<UnlimitedData>.instance.GetJumping_Point(2),
				MonoSingleton<UnlimitedData>.instance.GetJumping_Soul(2)
				);
        }else if (MonoSave<UData_Stage>.main.UnDG.CheckingJumping(GameSetting.Now_UDG_Floor)) {
            MonoSingleton<ConfirmPopup>.instance.Show(
				@LoadTextData.Get_Common(105, 10.ToString()),
				new EventDelegate(MonoSingleton<UnlimitedData>.instance.SetJumping), 
				new EventDelegate(MonoSingleton<UnlimitedData>.instance.SetNextRoom)
				);
            MonoSingleton<ConfirmPopup>.instance.SetUDGJumping(
				MonoSingleton<UnlimitedData>.instance.GetJumping_Point(),
				MonoSingleton<UnlimitedData>.instance.GetJumping_Soul()
				);
        }else {
            MonoSingleton<UnlimitedData>.instance.SetNextRoom();
        }
        
		// The music comes back after the room choice is made, undoing the fade-out done in Open.
		SoundManager.instance.PlayBGM_Concept();
		SoundManager.instance.BGM_FadeIn();
	}

	public void SetAllPriceUI() {
		for (int i = 0; i < levelUpItems.Length; i++) {
			levelUpItems[i].SetPriceUI();
		}

		// The caps shown as "/3", "/3" and "/5" are fixed text. isFull decides whether buying is
		// actually blocked.
		Text_ItemNumbers[0].text = MonoSingleton<UDG_UInfo>.instance.Item_Force + "/" + 3;
		Text_ItemPrice[0].text = MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Force).ToString();
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Force)) {
			// A row is grayed when it is full or when its price exceeds the current souls. A null
			// material restores the default look.
			Image_Soul[0].material = grayScale;
			Image_Btns[0].material = grayScale;
		}
		else if (MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Force) > MonoSingleton<UDG_UInfo>.instance.NowSoul) {
			Image_Soul[0].material = grayScale;
			Image_Btns[0].material = grayScale;
		}
		else {
			Image_Soul[0].material = null;
			Image_Btns[0].material = null;
		}

		Text_ItemNumbers[1].text = MonoSingleton<UDG_UInfo>.instance.Item_Shield + "/" + 3;
		Text_ItemPrice[1].text = MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Shield).ToString();
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Shield)) {
			Image_Soul[1].material = grayScale;
			Image_Btns[1].material = grayScale;
		}
		else if (MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Shield) > MonoSingleton<UDG_UInfo>.instance.NowSoul) {
			Image_Soul[1].material = grayScale;
			Image_Btns[1].material = grayScale;
		}
		else {
			Image_Soul[1].material = null;
			Image_Btns[1].material = null;
		}

		Text_ItemNumbers[2].text = MonoSingleton<UDG_UInfo>.instance.Item_Heart + "/" + 5;
		Text_ItemPrice[2].text = MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Heart).ToString();
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Heart)) {
			Image_Soul[2].material = grayScale;
			Image_Btns[2].material = grayScale;
		}
		else if (MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Heart) > MonoSingleton<UDG_UInfo>.instance.NowSoul) {
			Image_Soul[2].material = grayScale;
			Image_Btns[2].material = grayScale;
		}
		else {
			Image_Soul[2].material = null;
			Image_Btns[2].material = null;
		}

		

		Text_ItemNumbers[3].text = MonoSingleton<HeroManager>.instance.AllCount().ToString() + "/" + MonoSingleton<UDG_UInfo>.instance.MaxHero; 
		Text_ItemPrice[3].text = MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Hero).ToString();
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Hero)) {
			Image_Soul[3].material = grayScale;
			Image_Btns[3].material = grayScale;
		}
		else if(MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Hero) > MonoSingleton<UDG_UInfo>.instance.NowSoul) {
			Image_Soul[3].material = grayScale;
			Image_Btns[3].material = grayScale;
		}
		else {
			Image_Soul[3].material = null;
			Image_Btns[3].material = null;
		}
	}

	public void BuyItem_Heart() {
		// A full slot returns here without spending anything.
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Heart)) {
			return;
		}

		// Nothing changes unless SpendSoul reports success. Then the slot count rises, all prices
		// refresh and UDG_UI.Reset is called.
		if (MonoSingleton<UDG_UInfo>.instance.SpendSoul(MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Heart))) {
			MonoSingleton<UDG_UInfo>.instance.Item_Heart++;
			SetAllPriceUI();
			MonoSingleton<UDG_UI>.instance.Reset();
			SoundManager.instance.PlayOneShot(77);
		}
	}

	public void BuyItem_Shield() {
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Shield)) {
			return;
		}

		if (MonoSingleton<UDG_UInfo>.instance.SpendSoul(MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Shield))) {
			MonoSingleton<UDG_UInfo>.instance.Item_Shield++;
			SetAllPriceUI();
			MonoSingleton<UDG_UI>.instance.Reset();
			SoundManager.instance.PlayOneShot(77);
		}
	}

	public void BuyItem_Force() {
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Item_Force)) {
			return;
		}

		if (MonoSingleton<UDG_UInfo>.instance.SpendSoul(MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Item_Force))) {
			MonoSingleton<UDG_UInfo>.instance.Item_Force++;
			SetAllPriceUI();
			MonoSingleton<UDG_UI>.instance.Reset();
			SoundManager.instance.PlayOneShot(77);
		}
	}

	public void BuyItem_Hero() {
		if (MonoSingleton<UDG_UInfo>.instance.isFull(UDG_SlotItemType.Hero)) {
			return;
		}

		if (MonoSingleton<UDG_UInfo>.instance.SpendSoul(MonoSingleton<UDG_UInfo>.instance.GetItemPrice(UDG_SlotItemType.Hero))) {
			// Random.Range with int arguments excludes the upper bound, so the index always falls
			// within heroDeliverys.
			int _idx = UnityEngine.Random.Range(0, Delivery.heroDeliverys.Count);
			MonoSingleton<UDG_UInfo>.instance.GetItem(UDG_SlotItemType.Hero, _idx);
			SetAllPriceUI();
			MonoSingleton<UDG_UI>.instance.Reset();
			SoundManager.instance.PlayOneShot(77);
		}
	}
}
