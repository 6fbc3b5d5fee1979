/*
 * Sells three non-consumable products through Unity IAP and turns purchases into PlayerPrefs keys:
 * rmvd for removed ads, unlock 1 or 2 for unlocked content, and 50 added to StSq for the top tier.
 * Start reads StSq and calls AdsCheck, which either applies owned rewards or begins store
 * initialization. The store controller is static, so once OnInitialized stores it, every instance
 * skips initialization and can buy directly. Buy calls go through BuyProductID to the store, and
 * ProcessPurchase writes the keys and reruns AdsCheck to hide the purchase UI.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public Text resultText;
    public Text Price1Text, Price2Text, Price3Text;
    public GameObject RemoveAdsButton;
    public GameObject IAPpnel;
    public Text[] pacTxts;
    public GameObject[] pacSigns;
    public bool Mainm;
    public MainMan mm;

    /// <summary>
    /// These ids must match the product ids configured in the store.
    /// </summary>
    public static string removeAds = "remove_ads";
    public static string removeAdsUnlock = "remove_ads_unlock";
    public static string removeAdsUnlockPlus = "remove_ads_unlock_plus";

    // Unity IAP objects 
    private static IStoreController m_StoreController;
    /// <summary>
    /// Static, so the controller and extensions are shared by every instance of this class. Both
    /// must be set for IsInitialized to return true.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// SqSts caches the StSq count. removedAds mirrors the rmvd key.
    /// </summary>
    int SqSts, removedAds; 

    void Start()
    {
        SqSts = PlayerPrefs.GetInt("StSq");
        AdsCheck();
    }

    /// <summary>
    /// With rmvd 1 it hides the purchase button and panel. unlock 1 or 2 calls mm.UnlockAll, and
    /// unlock 2 also adds 50 to StSq, but only while StSq is below 50. Example: StSq 0 becomes 50
    /// and stays there on later calls, while StSq 60 gets nothing more. Without rmvd it starts
    /// initialization if no controller exists yet.
    /// </summary>
    public void AdsCheck()
    {
        removedAds = PlayerPrefs.GetInt("rmvd");
        if (removedAds == 1)
        {
            RemoveAdsButton.SetActive(false);
            IAPpnel.SetActive(false);
            if (PlayerPrefs.GetInt("unlock") >= 1)
            {
                mm.UnlockAll();
                if(PlayerPrefs.GetInt("unlock") == 2)
                {
                    if(SqSts < 50)
                    {
                        SqSts = SqSts + 50;
                        PlayerPrefs.SetInt("StSq", SqSts);
                    }
                    
                }
            }
        }
        else if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    /// <summary>
    /// Once initialized it only fills the three localized price labels and returns. Otherwise it
    /// schedules itself again in 2 s and starts a new initialization, so it retries every two
    /// seconds until OnInitialized sets the controller. The next run after that shows the prices.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            Price1Text.text = m_StoreController.products.WithID(removeAds).metadata.localizedPriceString;
            Price2Text.text = m_StoreController.products.WithID(removeAdsUnlock).metadata.localizedPriceString;
            Price3Text.text = m_StoreController.products.WithID(removeAdsUnlockPlus).metadata.localizedPriceString;
            return;
        }
        Invoke("InitializePurchasing",2f);
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(removeAds, ProductType.NonConsumable);
        builder.AddProduct(removeAdsUnlock, ProductType.NonConsumable);
        builder.AddProduct(removeAdsUnlockPlus, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);

    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Each Buy method shows a failure message for 1.8 s when the store is not ready, and starts
    /// initialization if no controller exists. Otherwise it buys its own product.
    /// </summary>
    public void BuyRAds()
    {
        if (!IsInitialized())
        {
            resultText.text = "connection failed";
            Invoke("ClearResTxt", 1.8f);
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        else
            BuyProductID(removeAds);
    }

    public void BuyRAdsUnlock()
    {
        if (!IsInitialized())
        {
            resultText.text = "connection failed";
            Invoke("ClearResTxt", 1.8f);
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        else
            BuyProductID(removeAdsUnlock);
    }

    public void BuyRAdsUnlockPlus()
    {
        if (!IsInitialized())
        {
            resultText.text = "connection failed";
            Invoke("ClearResTxt", 1.8f);
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        else
            BuyProductID(removeAdsUnlockPlus);
    }

    /// <summary>
    /// After ads are removed, the message is replaced by a thank-you text instead of being cleared.
    /// </summary>
    void ClearResTxt()
    {
        
        resultText.text = string.Empty;
        if (removedAds == 1)
        {
            resultText.text = "thank you for your purchase";
        }
    }
 
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // A purchase starts only for a known product that is available. The outcome arrives
            // later in ProcessPurchase or OnPurchaseFailed.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                resultText.text = "purchase failed";
                Invoke("ClearResTxt", 1.8f);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            resultText.text = "connection failed";
            Invoke("ClearResTxt", 1.8f);
        }
    }

    /// <summary>
    /// Restores only on Apple platforms, through IAppleExtensions, and restored products come back
    /// through ProcessPurchase. On other platforms it only logs.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Storing both statics here makes IsInitialized true for this instance and for later ones.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only reports the failure. The retry that InitializePurchasing scheduled before
        // initializing keeps trying.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        resultText.text = "connection failed";
        Invoke("ClearResTxt", 1.8f);
    }


    /// <summary>
    /// Matches the product id exactly. Each tier sets rmvd and its unlock level, updates the pack
    /// labels and signs at indices 0 and 1 when Mainm is set, and calls AdsCheck. It returns
    /// Complete even for an id that matches no tier, which changes nothing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, removeAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("rmvd", 1);
            removedAds = 1;
            AdsCheck();
            Debug.Log("You bought pack3!!");
            resultText.text = "purchasing completed";
            Invoke("ClearResTxt", 1.8f);
            if(Mainm)
            {
                pacTxts[0].text = "1"; pacTxts[1].text = "1";
                pacSigns[0].SetActive(true); pacSigns[1].SetActive(true);
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, removeAdsUnlock, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("rmvd", 1);
            PlayerPrefs.SetInt("unlock", 1);
            removedAds = 1;
            AdsCheck();
            Debug.Log("You bought premium");
            resultText.text = "purchasing completed";
            Invoke("ClearResTxt", 1.8f);
            if (Mainm)
            {
                pacTxts[0].text = "1"; pacTxts[1].text = "1";
                pacSigns[0].SetActive(true); pacSigns[1].SetActive(true);
            }
            mm.UnlockAll();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, removeAdsUnlockPlus, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("rmvd", 1);
            PlayerPrefs.SetInt("unlock", 2);
            // The bonus is added before AdsCheck runs. AdsCheck's below-50 check then skips a
            // second bonus: from 0 this gives 50, and AdsCheck adds nothing more.
            SqSts = SqSts + 50;
            PlayerPrefs.SetInt("StSq", SqSts);
            removedAds = 1;
            AdsCheck();
            Debug.Log("You bought premium PLUS");
            resultText.text = "purchasing completed";
            Invoke("ClearResTxt", 1.8f);
            if (Mainm)
            {
                pacTxts[0].text = "1"; pacTxts[1].text = "1";
                pacSigns[0].SetActive(true); pacSigns[1].SetActive(true);
            }
            mm.UnlockAll();
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        resultText.text = "purchase failed";
        Invoke("ClearResTxt", 1.8f);
        // Rerunning AdsCheck reapplies owned rewards, or restarts initialization when no
        // controller exists.
        AdsCheck();
    }
}
