/*
 * Sells gems and packages through Unity IAP on Google Play and hands paid items to the shop. Awake
 * keeps one persistent instance and starts InitializePurchasing, which registers every product and
 * waits for OnInitialized to store the controller in static fields. Buy_Item maps a ShopItemType
 * to a product ID, and BuyProductID shows the loading indicator and starts the purchase. The store
 * then calls ProcessPurchase or OnPurchaseFailed, and both hide the indicator. ProcessPurchase
 * validates the receipt locally and calls ShopManager.PaymentOfItem for the matching item only
 * when validation succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class GoogleInapp : MonoBehaviour, IStoreListener
{
    public static GoogleInapp instance;
    /// <summary>
    /// Static so the store connection survives scene loads and a later instance doesn't initialize
    /// the store again.
    /// </summary>
    public static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Each product ID doubles as its Google Play store ID and must match both the store listing
    /// and the cases in ProcessPurchase.
    /// </summary>
    public const string Gem_0_ID = "gem_0";
    public const string Gem_1_ID = "gem_1";
    public const string Gem_2_ID = "gem_2";
    public const string Gem_3_ID = "gem_3";
    public const string Gem_4_ID = "gem_4";
    public const string Gem_5_ID = "gem_5";
    public const string Gem_6_ID = "gem_6";

    public const string package_remove_ads_ID = "package_remove_ads";
    public const string package_heart_ID = "package_heart";
    public const string package_boost_ID = "package_boost";

    private void Awake()
    {
        // A duplicate from a reloaded scene destroys itself, leaving the first instance as the
        // store listener.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = GetComponent<GoogleInapp>();
        DontDestroyOnLoad(gameObject);

        if (m_StoreController == null) { InitializePurchasing(); }
    }

    public void InitializePurchasing()
    {
        // Both store handles are set together in OnInitialized, so their presence means
        // initialization already finished.
        if (IsInitialized()){ return; }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(Gem_0_ID, ProductType.Consumable, new IDs(){ { Gem_0_ID, GooglePlay.Name }});
        builder.AddProduct(Gem_1_ID, ProductType.Consumable, new IDs(){ { Gem_1_ID, GooglePlay.Name }});
        builder.AddProduct(Gem_2_ID, ProductType.Consumable, new IDs(){ { Gem_2_ID, GooglePlay.Name }});
        builder.AddProduct(Gem_3_ID, ProductType.Consumable, new IDs(){ { Gem_3_ID, GooglePlay.Name }});
        builder.AddProduct(Gem_4_ID, ProductType.Consumable, new IDs(){ { Gem_4_ID, GooglePlay.Name }});
        builder.AddProduct(Gem_5_ID, ProductType.Consumable, new IDs(){ { Gem_5_ID, GooglePlay.Name }});
        builder.AddProduct(Gem_6_ID, ProductType.Consumable, new IDs(){ { Gem_6_ID, GooglePlay.Name }});

        builder.AddProduct(package_remove_ads_ID, ProductType.Consumable, new IDs(){ { package_remove_ads_ID, GooglePlay.Name }});
        builder.AddProduct(package_heart_ID, ProductType.Consumable, new IDs(){ { package_heart_ID, GooglePlay.Name }});
        builder.AddProduct(package_boost_ID, ProductType.Consumable, new IDs(){ { package_boost_ID, GooglePlay.Name }});

        // Initialization is asynchronous; until OnInitialized arrives, BuyProductID starts no
        // purchase.
        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// 아이템 구매하기.
    /// </summary>
    /// <param name="_type">구매할 아이템 번호</param>
    public void Buy_Item(ShopItemType _type)
    {
        // Every listed type forwards its product ID; any other type closes the shop and shows an
        // error alert.
        switch (_type)
        {
            #region 아이템
            case ShopItemType.gem_0:
                BuyProductID(Gem_0_ID);
                break;
            case ShopItemType.gem_1:
                BuyProductID(Gem_1_ID);
                break;
            case ShopItemType.gem_2:
                BuyProductID(Gem_2_ID);
                break;
            case ShopItemType.gem_3:
                BuyProductID(Gem_3_ID);
                break;
            case ShopItemType.gem_4:
                BuyProductID(Gem_4_ID);
                break;
            case ShopItemType.gem_5:
                BuyProductID(Gem_5_ID);
                break;
            case ShopItemType.gem_6:
                BuyProductID(Gem_6_ID);
                break;

            case ShopItemType.package_remove_ads:
                BuyProductID(package_remove_ads_ID);
                break;
            case ShopItemType.package_heart:
                BuyProductID(package_heart_ID);
                break;
            case ShopItemType.package_boost:
                BuyProductID(package_boost_ID);
                break;
            #endregion
            default:
                Alert(LoadTextData.Get_UI(2));
                break;
        }
    }
    /// <summary>
    /// 화면에 띄우기(확인창)
    /// </summary>
    /// <param name="_str">보여줄 팝업</param>
    private void Alert(string _str)
    {
        ShopManager.instance.Close();
        // GameSetting.isGaming picks the in-game popup; otherwise a lobby alert popup is used.
        if (GameSetting.isGaming)
        {
            MonoSingleton<ConfirmPopup>.instance.Show(_str, null);
        }
        else
        {
            MonoSingleton<LB_AlertPopups>.instance.GetItem().Show(_str, 42);
        }
    }
    /// <summary>
    /// 화면에 띄우기(선택창)
    /// </summary>
    /// <param name="_str">보여줄 팝업</param>
    private void Confrim(string _str, EventDelegate _event = null)
    {
        // Uses the same in-game or lobby choice as Alert, with _event passed as the confirm
        // callback.
        if (GameSetting.isGaming)
        {
            MonoSingleton<ConfirmPopup>.instance.Show(_str, _event);
        }
        else
        {
            MonoSingleton<LB_ConfirmPopup>.instance.GetItem().Show(_str, _event, null, 42, 17);
        }
    }
    private void BuyProductID(string productId)
    {
        try
        {
            // The loading indicator stays up until the store reports back through ProcessPurchase
            // or OnPurchaseFailed.
            Loading.instance.Show();
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // A product the store didn't return, or can't sell right now, is not bought.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // InitiatePurchase returns at once; the outcome arrives later through the
                    // listener callbacks.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (System.Exception e)
        {
            Loading.instance.Hide();
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        try
        {
            // Any exception from hiding the indicator is ignored, so the failure reason is still
            // logged.
            Loading.instance.Hide();
        }
        catch
        {
        }
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    { 
        Loading.instance.Hide();
        #region PROCESS_AFTER_BUY
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        #region TEST_BUY
        // The local validator is built from the Google Play key data and Application.identifier,
        // so a receipt with a bad signature or for another app fails.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), null, Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch
        {
            // Any exception from Validate marks the purchase invalid, and no item is granted.
            validPurchase = false;
        }

        if (validPurchase == false)
        {
            Debug.Log("We are Indie Game.");
        }
        #endregion

        #region RESULN_BUY
        else
        {
            // Only a validated receipt reaches here; the product ID picks the shop item to pay
            // out.
            switch (args.purchasedProduct.definition.id)
            {
                case (Gem_0_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_0));
                    break;
                case (Gem_1_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_1));
                    break;
                case (Gem_2_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_2));
                    break;
                case (Gem_3_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_3));
                    break;
                case (Gem_4_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_4));
                    break;
                case (Gem_5_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_5));
                    break;
                case (Gem_6_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.gem_6));
                    break;

                case (package_remove_ads_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.package_remove_ads));
                    break;
                case (package_heart_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.package_heart));
                    break;
                case (package_boost_ID):
                    ShopManager.instance.PaymentOfItem(ShopManager.instance.GetShopItem(ShopItemType.package_boost));
                    break;
            }
        }
        #endregion
        #endregion
        // Complete tells the store the transaction is finished, so it isn't delivered again on the
        // next start.
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Only hides the indicator; no message is shown for a cancelled or failed purchase.
        Loading.instance.Hide();
    }
    private static Dictionary<string, int> blq;
}
