/*
 * Shows a purchase recommendation popup for one of three offers. Open fills the texts, sprite and
 * price from ShopManager for the chosen offer. It returns false without showing anything when
 * offline, when the player already has the offer, or when the boost pack limits apply; otherwise
 * DelayOpen shows the panel after the delay. Close plays the hide animation, unhooks the escape
 * key and, for the heart offer, opens HeartConfirm. BuyBtn buys whatever offer the last successful
 * Open loaded into NowInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecommendedManager : MonoSingleton<RecommendedManager>
{
    #region UI
    [SerializeField] GameObject innerPanel = default;
    /// <summary>
    /// Sale values passed into the recommendation_sales text.
    /// </summary>
    [SerializeField] string Sales_RemoveAds = default;
    [SerializeField] string Sales_UnlimitedHeart = default;
    [SerializeField] string Sales_BoostPack = default;
    [SerializeField] Text Text_MainDesc = default;
    [SerializeField] Text Text_Item = default;
    [SerializeField] Text Text_BonusGem = default;
    [SerializeField] Text Text_GemSales = default;
    [SerializeField] Text Text_Btn = default;
    [SerializeField] Text Text_SubDesc = default;
    [SerializeField] Image Image_Item = default;
    [SerializeField] Sprite Sprite_RemoveAds = default;
    [SerializeField] Sprite Sprite_Heart = default;
    [SerializeField] Sprite Sprite_Prison = default;
    [SerializeField] Animator thisAnim = default;
    #endregion
    #region Info
    /// <summary>
    /// Set by every Open call, even one that then returns false.
    /// </summary>
    RecommendeType NowType = RecommendeType.None;
    ShopProductInfo NowInfo;
    /// <summary>
    /// Opens the remove-ads offer after a one second delay.
    /// </summary>
    public void Test()
    {
        Open(RecommendeType.RemoveAds, 1);
    }
    #endregion
    #region Open
    /// <summary>
    /// True from a successful Open until Close, including while the open delay is still running.
    /// </summary>
    public bool isShow = false;
    /// <summary>
    /// Set only for UnlimitedHeart, so that Close chains into HeartConfirm.
    /// </summary>
    public bool isEndToShowHeartPop = false;
    public bool Open(RecommendeType _type, float _delay = 0)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;

        // Runs before any check, so the in-app list is refreshed, and NowType and the heart flag
        // are reset, even when Open returns false.
        ShopManager.instance.SetInappList();
        NowType = _type;
        isEndToShowHeartPop = false;
        // A type with no case here, such as None, keeps the previous texts and NowInfo and still
        // opens.
        switch (NowType)
        {
            case RecommendeType.RemoveAds:
                if (MonoSave<UData_Info>.main.IsRemoveAds())
                    return false;
                Text_MainDesc.text = StringMaker.Append(LoadTextData.Get_UI((int)UI.recommendation_text), LoadTextData.Get_UI((int)UI.recommendation_text_2));
                Text_Item.text = LoadTextData.Get_UI((int)UI.recommendation_removeads1);
                Image_Item.sprite = Sprite_RemoveAds;
                NowInfo = ShopManager.instance.GetTypeToInfo(ShopItemType.package_remove_ads);
                Text_BonusGem.text = NowInfo.intValue.ToString();
                Text_Btn.text = NowInfo.GetItemPrice();
                Text_GemSales.text =LoadTextData.Get_UI( (int)UI.recommendation_sales, Sales_RemoveAds);
                break;
            case RecommendeType.UnlimitedHeart:
                if (MonoSave<UData_Info>.main.IsHeartUnlimited())
                    return false;
                isEndToShowHeartPop = true;
                Text_MainDesc.text = StringMaker.Append(LoadTextData.Get_UI((int)UI.recommendation_text), LoadTextData.Get_UI((int)UI.recommendation_text_2));
                Text_Item.text = LoadTextData.Get_UI((int)UI.recommendation_heart1);
                Image_Item.sprite = Sprite_Heart;
                NowInfo = ShopManager.instance.GetTypeToInfo(ShopItemType.package_heart);
                Text_BonusGem.text = NowInfo.intValue.ToString();
                Text_Btn.text = NowInfo.GetItemPrice();
                Text_GemSales.text = LoadTextData.Get_UI((int)UI.recommendation_sales, Sales_UnlimitedHeart);
                break;
            case RecommendeType.BoostPack:
                if (!MonoSave<UData_Info>.main.IsPossibleBoostPack())
                    return false;
                // Time.time counts seconds since startup, so no boost pack offer is made early in
                // a session.
                if (Time.time < 1200)
                    return false; // 20분
                // Shown at most once per 24 hours: the stored time plus 86400 seconds must already
                // be past. The new timestamp is written here, counted from this call rather than
                // from when the panel appears.
                string lastvt = PlayerPrefs.GetString("BoostPackLastTime", string.Empty);
                if (lastvt != string.Empty && !string.IsNullOrEmpty(lastvt))
                {
                    if (System.DateTime.Parse(lastvt).AddSeconds(60 * 60 * 24) >= System.DateTime.Now)
                        return false;
                }
                PlayerPrefs.SetString("BoostPackLastTime", System.DateTime.Now.ToString());

                Text_MainDesc.text = StringMaker.Append(LoadTextData.Get_UI((int)UI.recommendation_text_1), LoadTextData.Get_UI((int)UI.recommendation_text_2));
                Text_Item.text = LoadTextData.Get_UI((int)UI.window_lottery_fail_item);
                Image_Item.sprite = Sprite_Prison;
                NowInfo = ShopManager.instance.GetTypeToInfo(ShopItemType.package_boost);
                Text_BonusGem.text = NowInfo.intValue.ToString();
                Text_Btn.text = NowInfo.GetItemPrice();
                Text_GemSales.text = LoadTextData.Get_UI((int)UI.recommendation_sales, Sales_BoostPack);
                break;
        }

        // For other offers the sub description cycles through text ids 82 to 86 across calls,
        // using the mente PlayerPrefs key. A stored 4 shows id 86 and stores 0.
        if (NowType == RecommendeType.BoostPack)
        {
            Text_SubDesc.text = LoadTextData.Get_UI((int)UI.recommendation_sale_info_133);
        }
        else
        {
            int nowMethod = PlayerPrefs.GetInt("mente", 0);
            Text_SubDesc.text = LoadTextData.Get_UI(nowMethod + 82);
            nowMethod++;
            if (nowMethod >= 5)
                nowMethod = 0;
            PlayerPrefs.SetInt("mente", nowMethod);
        }
        // isShow is set at once, while the panel itself appears only after _delay seconds.
        StartCoroutine(DelayOpen(_delay));
        isShow = true;
        return true;
    }

    /// <summary>
    /// Escape handling is registered only once the panel is visible.
    /// </summary>
    private System.Collections.IEnumerator DelayOpen(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        innerPanel.SetActive(true);
        thisAnim.Play(AnimHash.Show, 0, 0);
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(Close));
    }

    /// <summary>
    /// Leaves innerPanel active and only plays the hide animation; Hide is what deactivates it.
    /// </summary>
    public void Close()
    {
        isShow = false;
        MonoSingleton<EscapeKey>.instance.RemoveAction();

        thisAnim.Play(AnimHash.Hide, 0, 0);

        if (isEndToShowHeartPop)
            MonoSingleton<HeartConfirm>.instance.Open();
    }
    #endregion
    #region Button
    /// <summary>
    /// Uses NowInfo from the last Open that got past its checks.
    /// </summary>
    public void BuyBtn()
    {
        ShopManager.instance.GetShopItem(NowInfo.Type).BuyitnowBtn();
    }
    #endregion
    #region Unit
    public void Hide()
    {
        innerPanel.SetActive(false);
    }
    #endregion

}
