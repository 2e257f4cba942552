using UnityEngine;
using UnityEngine.Purchasing;
using System;
using DG.Tweening;
using UnityEngine.Purchasing.Security;

using Action = System.Action;

public class Store : IStoreListener
{
    public static Action InitedEvent;
    public static Action BuyProcedureEndEvent;

    public static Action<int, TypeMoney, string> BuyCompliteEvent;

    public static string SoundFine;
    public static string SoundFatal;

    private static Store instance;
    private static IStoreController mStoreController; 		// The Unity Purchasing system.
    private static IExtensionProvider mStoreExtensionProvider; 	// The store-specific Purchasing subsystems.

    public static void Init()
    {
        if (IsInitialized())
            return;

        instance = new Store();
        var m_builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < StoreItems.GetCountItems; i++)
        {
            var item = StoreItems.Get(i);
            if (item.Product != TypeProduct.Free)
            {
                m_builder.AddProduct(item.Key, (ProductType) Enum.Parse(typeof(ProductType), item.Product.ToString()));
            }
        }

        UnityPurchasing.Initialize(instance, m_builder);
    }
    public static bool IsInitialized()
    {
        return mStoreController != null && mStoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        mStoreController = controller;
        mStoreExtensionProvider = extensions;

        if (InitedEvent != null)
            InitedEvent();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true; // Presume valid for platforms with no R.V.
                                   // Unity IAP's validation logic is only included on these platforms.
#if (UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX) && !UNITY_EDITOR
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
#endif
        if (validPurchase)
        {
            try
            {
                Debug.Log("Saves: " + PlayerData.GetCountSaves);
                if (PlayerData.GetCountSaves == 0)
                {
                    Analitics.PurchaseRestored(args.purchasedProduct.definition.id, args.purchasedProduct.receipt);
                    RestorePurchasesScript.RestorePurchase(args.purchasedProduct.definition.id);
                }
                else
                {
                    Analitics.PurchaseIsBought(args.purchasedProduct.definition.id, args.purchasedProduct.receipt);
                    BuyComplite(args.purchasedProduct.definition.id);
                }
            }
            catch (Exception)
            {
                Analitics.PurchaseFailed(args.purchasedProduct.definition.id, args.purchasedProduct.receipt);
                return PurchaseProcessingResult.Pending;
            }
        }
        else
        {
            Analitics.PurchaseFailed(args.purchasedProduct.definition.id, args.purchasedProduct.receipt);
            if (SoundFatal != null)
                SoundController.Play2D(SoundFatal);
            if (BuyProcedureEndEvent != null)
                BuyProcedureEndEvent();
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        mStoreController = null;
        mStoreExtensionProvider = null;
        float delay = 1;
        if (delayInit == null)
            delayInit = () => Init();
        DOVirtual.DelayedCall(delay, delayInit);
    }

    private static TweenCallback delayInit;
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (BuyProcedureEndEvent != null)
            BuyProcedureEndEvent();
        var storeItem = StoreItems.Get(i.definition.id);
        Analitics.TryBuyInappDiamonds(i.definition.id, storeItem.CountGoods, false);
    }

    public static void BuyGoods(string key)
    {
        if (!IsInitialized())
        {
            return;
        }

        var product = mStoreController.products.WithID(key);
        if (product != null && product.availableToPurchase)
        {
            mStoreController.InitiatePurchase(product);
        }
    }

    public static string GetProductLocalizedPriceById(string productId)
    {
        if (IsInitialized())
        {
            var product = mStoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
                return product.metadata.localizedPriceString + " " + product.metadata.isoCurrencyCode;
        }
        return String.Empty;
    }

    public static string GetProductLocalizedTitleById(string productId)
    {
        if (IsInitialized())
        {
            var product = mStoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
                return product.metadata.localizedTitle;
        }
        return String.Empty;
    }

    public static string GetProductLocalizedDescriptionById(string productId)
    {
        if (IsInitialized())
        {
            var product = mStoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
                return product.metadata.localizedDescription;
        }
        return String.Empty;
    }

    public static void BuyComplite(string key)
    {
        var storeItem = StoreItems.Get(key);
        if (storeItem != null)
        {
			if (key=="com.selrarel.spacecats.offernoads" || key=="com.selrarel.spacecats.noads")
			{
				PlayerData.PlayerResourcesData.NoAds = true;
				Dordevel.DordevelLocator.getPlugin().HideBanner();
				PlayerData.Save ();
			}
			if (key=="com.selrarel.spacecats.offernoads")
			{
				PlayerData.PlayerResourcesData.AddMoney (storeItem.CountGoods, storeItem.TypeMoney, false);
				PlayerData.Save ();
			}
			int countGoods = 0;
			if (SoundFine != null)
                SoundController.Play2D(SoundFine);
            if (storeItem.Product == TypeProduct.Free)
            {
                switch (storeItem.TypeMoney)
                {
                    case TypeMoney.Coin:
                        countGoods = storeItem.CountGoods;
                        break;
                    case TypeMoney.Diamond:
                        countGoods = storeItem.CountGoods;
                        break;
                    default:
                        countGoods = storeItem.CountGoods;
                        break;
                }
            }
            else
                countGoods = storeItem.CountGoods;
            Analitics.TryBuyInappDiamonds(key, countGoods, true);
            if (BuyCompliteEvent != null)
                BuyCompliteEvent(countGoods, storeItem.TypeMoney, storeItem.Key);
            if (BuyProcedureEndEvent != null)
                BuyProcedureEndEvent();
        }
        else
        {
            if (SoundFatal != null)
                SoundController.Play2D(SoundFatal);
            if (BuyProcedureEndEvent != null)
                BuyProcedureEndEvent();
        }
    }

    /**
      to Apple appstore
   */
    
    /// <summary>
    /// тупо пытается сразу вычитать покупки обратно
    /// </summary>
    public static void RestorePurchases()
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


            var apple = mStoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
            });
        }
    }
}
