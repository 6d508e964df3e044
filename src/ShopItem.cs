/*
 * ShopProductInfo holds one product's index, amount, currency, display price and type, and
 * ShopItem is the base UI entry that shows it. Show refreshes the label before activating. The buy
 * button routes by type: social entries open a page and request the reward through ShopManager,
 * boost packs check eligibility first, and every other type is bought through GoogleInapp. Lock
 * and Unlock are empty hooks that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct ShopProductInfo
{
    public int ItemIdx;
    public int intValue;
    public string currency;
    public string price;
    public ShopItemType Type;

    /// <summary>
    /// The bool is unused; it only selects this constructor, which fills Null with -1 and empty
    /// strings.
    /// </summary>
    public ShopProductInfo(bool isNull)
    {
        ItemIdx = -1;
        intValue = -1;
        Type = ShopItemType.none;
        currency = string.Empty;
        price = string.Empty;
    }
    public static ShopProductInfo Null { get { return new ShopProductInfo(true); } }


    public string GetItemPrice()
    {
        return price;
    }
}

public class ShopItem : MonoBehaviour
{
    public GameObject thisGobj; // each

    public Text Text_price;
    public Button BuyButton;

    public ShopProductInfo Info;

    void Awake()
    {
        // The listener is added once in Awake, so each press makes exactly one call to
        // BuyitnowBtn.
        BuyButton.onClick.AddListener(() => { BuyitnowBtn(); });
    }

    public void Show()
    {
        SetItem();
        thisGobj.SetActive(true);
    }
    public void Hide()
    {
        thisGobj.SetActive(false);
    }

    //facebook
    //share
    public void SetItem()
    {
        // Social entries show a fixed label, the Facebook one taken from UI text 70; all others
        // show the price string.
        if (Info.Type == ShopItemType.Facebook)
        {
            Text_price.text = LoadTextData.Get_UI(70);
        }
        else if (Info.Type == ShopItemType.Twitter)
        {
            Text_price.text = "Share";
        }
        else
        {
            Text_price.text = Info.GetItemPrice();
        }
    }

    public void BuyitnowBtn()
    {
        switch (Info.Type)
        {
            case ShopItemType.Facebook:
                Application.OpenURL("https://www.game-page.example/community");
                // The page opens on every press, but PaymentOfItem runs only while IsFacebookLike
                // returns false.
                if (MonoSave<UData_Info>.main.IsFacebookLike())
                {
                    return;
                }
                ShopManager.instance.PaymentOfItem(this);
                break;
            case ShopItemType.Twitter:
                // The hashtags are already URL-encoded (%23 is '#', %20 is a space) and are
                // swapped for Japanese or Korean sets by language.
                string tag1 = "%23Redbros%20%23indiegames%20%23Adventure";
                switch (Setting.nowLanguage)
                {
                    case LanguageType.jp:
                        tag1 = "%23レッドブロス%20%23Redbros%20%23indiegames%20%23adventure";
                        break;
                    case LanguageType.ko:
                        tag1 = "%23레드브로즈%20%23붉은두건용병단%20%23redbros%20%23Adventure";
                        break;
                }
                string exstr2 = StringMaker.Append("https://twitter.com/intent/tweet?text=", tag1, "&url=", "https://link.example/game");
                Application.OpenURL(exstr2);
                // The share page opens on every press, but PaymentOfItem runs only while
                // IsTwitterShare returns false.
                if (MonoSave<UData_Info>.main.IsTwitterShare())
                {
                    return;
                }
                ShopManager.instance.PaymentOfItem(this);
                break;
            case ShopItemType.package_boost:
                // A boost pack is bought only when IsPossibleBoostPack allows it; otherwise the
                // press does nothing.
                if (!MonoSave<UData_Info>.main.IsPossibleBoostPack())
                {
                    return;
                }
                GoogleInapp.instance.Buy_Item(Info.Type);
                break;
            default:
                GoogleInapp.instance.Buy_Item(Info.Type);
                break;
        }
    }

    public virtual void Lock()
    {

    }
    public virtual void Unlock()
    {

    }
}
