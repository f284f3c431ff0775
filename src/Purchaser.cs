/*
 * Connects the game to Unity IAP. It registers a fixed set of product ids at start, buys and
 * restores through the store controller, and turns store callbacks into profile updates and a
 * "TurnOffLoading" event. The store controller and extension provider are static and are set only
 * in OnInitialized, and IsInitialized, which needs both, gates buying and restoring. After
 * initialization, localized prices are copied into the game's IAP package data. A purchase result
 * arrives later through ProcessPurchase or OnPurchaseFailed, never as a return value of
 * BuyProductID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// Purchaser - UnityEngine.Purchasing (Unity IAP).
/// After you've added the Unity IAP service and imported Unity IAP into your Project, read the
/// "Unity IAP Quick Start" documentation. It shows you the most basic setup and testing operations you can perform using Unity IAP.

public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Static, so every instance sees the one controller; Start checks it to avoid initializing
    /// twice.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Store product ids. Only those added to the builder in InitializePurchasing are known to the
    /// store controller.
    /// </summary>
    public const string kProductIDPack1 = "com.infinite.shooting.galaxy.attack.iap.pack1";
	public const string kProductIDPack2 = "com.infinite.shooting.galaxy.attack.iap.pack2";
	public const string kProductIDPack3 = "com.infinite.shooting.galaxy.attack.iap.pack3";
	public const string kProductIDPack4 = "com.infinite.shooting.galaxy.attack.iap.pack4";
	public const string kProductIDPack5 = "com.infinite.shooting.galaxy.attack.iap.pack5";
	public const string kProductIDPack6 = "com.infinite.shooting.galaxy.attack.iap.pack6";

    public const string kProductIDPack4Sale = "com.infinite.shooting.galaxy.attack.iap.pack4sale";
    public const string kProductIDPack5Sale = "com.infinite.shooting.galaxy.attack.iap.pack5sale";
    public const string kProductIDPack6Sale = "com.infinite.shooting.galaxy.attack.iap.pack6sale";

    public const string kProductIDPackDouble = "pack_double";

    public const string kProductIDNormalBoxPack = "com.infinite.shooting.galaxy.attack.iap.normalbox1";
	public const string kProductIDNormalBoxPack2 = "com.infinite.shooting.galaxy.attack.iap.normalbox2";
    public const string kProductIDNormalBoxPack2Sale = "com.infinite.shooting.galaxy.attack.iap.normalbox2sale";

    public const string kProductIDEpicBoxPack = "com.infinite.shooting.galaxy.attack.iap.epicbox1";
    public const string kProductIDEpicBoxPackSale = "com.infinite.shooting.galaxy.attack.iap.epicbox1sale";
    public const string kProductIDEpicBoxPack2 = "com.infinite.shooting.galaxy.attack.iap.epicbox2";
    public const string kProductIDEpicBoxPack2Sale = "com.infinite.shooting.galaxy.attack.iap.epicbox2sale";

    public const string kProductIDSpinPack = "com.infinite.shooting.galaxy.attack.iap.spinticket1";
    public const string kProductIDSpinPack2 = "com.infinite.shooting.galaxy.attack.iap.spinticket2";
    public const string kProductIDSpinPack2Sale = "com.infinite.shooting.galaxy.attack.iap.spinticket2sale";

    public const string kProductIDGunPack1 = "com.infinite.shooting.galaxy.attack.iap.gunpack1";

    public const string kProductIDPieceMainShipPack1 = "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack1";
    public const string kProductIDPieceMainShipPack2 = "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack2";
    public const string kProductIDPieceMainShipPack3 = "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack3";
    public const string kProductIDPieceMainShipPack4 = "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack4";
    public const string kProductIDPieceMainShipPack5 = "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack5";

    public const string kProductIDPieceSubShipPack1 = "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack1";
    public const string kProductIDPieceSubShipPack2 = "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack2";
    public const string kProductIDPieceSubShipPack3 = "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack3";
    public const string kProductIDPieceSubShipPack4 = "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack4";

	public const string kProductIDPremium1 = "com.infinite.shooting.galaxy.attack.iap.premium1";
    public const string kProductIDDoubleGold = "com.infinite.shooting.galaxy.attack.iap.doublegold";

	public const string kProductIDStarterPack = "com.infinite.shooting.galaxy.attack.iap.starterpack";
    public const string kProductIDMiniStarterPack = "com.infinite.shooting.galaxy.attack.iap.starterpack1";
    public const string kProductIDGoldStarterPack = "com.infinite.shooting.galaxy.attack.iap.starterpack2";
    public const string kProductIDStarterReselect = "com.infinite.shooting.galaxy.attack.iap.starterpack3";

    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original"; 


	/// <summary>
	/// Set in Awake, so the last instance to wake becomes Instance.
	/// </summary>
	private static Purchaser m_Instance;
	public static Purchaser Instance {
		get {
			return m_Instance;
		}
	}

	private ProductMetadata m_ProductMetadata;

    private void Awake()
    {
        // Keeps the listener alive across scene loads, since store callbacks can arrive at any
        // time after Initialize.
        DontDestroyOnLoad(gameObject);
		m_Instance = this;
    }

    void Start()
    {
        // Skips initialization when an earlier instance already holds a controller.
        if (m_StoreController == null)
        {
            this.InitializePurchasing();
        }
    }

    /// <summary>
    /// Registers products and starts asynchronous initialization with this object as listener;
    /// success lands in OnInitialized and failure in OnInitializeFailed. Calling again after
    /// success does nothing.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Only the ids added here are in the controller's product list; WithID finds nothing for
        // any other constant, such as the piece pack ids or kProductIDPackDouble.
        builder.AddProduct(kProductIDPack1, ProductType.Consumable);
		builder.AddProduct(kProductIDPack2, ProductType.Consumable);
		builder.AddProduct(kProductIDPack3, ProductType.Consumable);
		builder.AddProduct(kProductIDPack4, ProductType.Consumable);
		builder.AddProduct(kProductIDPack5, ProductType.Consumable);
		builder.AddProduct(kProductIDPack6, ProductType.Consumable);
        builder.AddProduct(kProductIDNormalBoxPack, ProductType.Consumable);
        builder.AddProduct(kProductIDEpicBoxPack, ProductType.Consumable);
        builder.AddProduct(kProductIDSpinPack, ProductType.Consumable);
        builder.AddProduct(kProductIDNormalBoxPack2, ProductType.Consumable);
        builder.AddProduct(kProductIDEpicBoxPack2, ProductType.Consumable);
        builder.AddProduct(kProductIDSpinPack2, ProductType.Consumable);

        builder.AddProduct(kProductIDPack4Sale, ProductType.Consumable);
        builder.AddProduct(kProductIDPack5Sale, ProductType.Consumable);
        builder.AddProduct(kProductIDPack6Sale, ProductType.Consumable);
        builder.AddProduct(kProductIDNormalBoxPack2Sale, ProductType.Consumable);
        builder.AddProduct(kProductIDEpicBoxPack2Sale, ProductType.Consumable);
        builder.AddProduct(kProductIDSpinPack2Sale, ProductType.Consumable);
        builder.AddProduct(kProductIDEpicBoxPackSale, ProductType.Consumable);

        // GunPack1 and DoubleGold are non-consumable, so the store keeps them as owned and can
        // restore them. All other products are consumable and can be bought repeatedly.
        builder.AddProduct(kProductIDGunPack1, ProductType.NonConsumable);

        builder.AddProduct(kProductIDPremium1, ProductType.Consumable);
        builder.AddProduct(kProductIDStarterPack, ProductType.Consumable);
        builder.AddProduct(kProductIDMiniStarterPack, ProductType.Consumable);
        builder.AddProduct(kProductIDGoldStarterPack, ProductType.Consumable);
        builder.AddProduct(kProductIDStarterReselect, ProductType.Consumable);

        builder.AddProduct(kProductIDDoubleGold, ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Starts a purchase only when the store is ready and the id is registered and available;
    /// otherwise it only logs. The outcome comes later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an id that was not registered with the builder.
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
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

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                // The loading indicator is cleared once the restore call answers, whether or not
                // anything was restored; restored items arrive separately through ProcessPurchase.
                EventManager.TriggerEvent("TurnOffLoading");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            // Cleared at once here, since no restore runs on other platforms.
            EventManager.TriggerEvent("TurnOffLoading");
        }
    }

    //  
    // --- IStoreListener
    //

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Prices can be read only now, because the controller's product metadata comes with
        // initialization.
        LoadProductDetails();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }       
    /// <summary>
    /// Called by Unity IAP for each completed purchase and each restored one. The receipt is
    /// checked against the Google Play and Apple data; a receipt that fails throws
    /// IAPSecurityException, and the product is then not granted. Either way it returns Complete,
    /// so the store treats the transaction as finished and does not deliver it again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var validPurchase = true; // Presume valid for platforms with no R.V.

        // The validator also compares the receipt's app id with Application.identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (UnityEngine.Purchasing.Security.IPurchaseReceipt productReceipt in result)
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

        if (validPurchase)
        {
            Debug.Log("Receipt " + args.purchasedProduct.receipt);

            string iapID = args.purchasedProduct.definition.id;
            // Logs the purchase with its local price and currency before the content is granted.
            ProfileManager.Instance.LogFBPurchaseEvent((float)args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.definition.id);

            // Grants content for the purchased product id.
            ProfileManager.Instance.OnBuyIAPSuccess(iapID);

        } // Unlock the appropriate content here.

        // The loading indicator is cleared for valid and invalid receipts alike.
        EventManager.TriggerEvent("TurnOffLoading");
        return PurchaseProcessingResult.Complete; 
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Reports failure with the store-specific id, while ProcessPurchase uses definition.id.
        // The two are equal here because AddProduct is called without store-specific overrides.
        ProfileManager.Instance.OnBuyIAPFail(product.definition.storeSpecificId);
        EventManager.TriggerEvent("TurnOffLoading");
    }

	/// <summary>
	/// Copies store prices into the regular and sale package lists from game data. A package is
	/// updated and marked connected only when its id is registered and the store returns a
	/// non-empty localized price string; other packages keep their previous values. Needs
	/// m_StoreController set, which holds when called from OnInitialized.
	/// </summary>
	public void LoadProductDetails()
	{
		List<IAPPackage> iapList = GameManager.Instance.GetGameData().GetIAPList();
		for (int i = 0; i < iapList.Count; i++)
		{
			IAPPackage iapPackage = iapList[i];
			string productID = iapPackage.productID;
			UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productID);
			if (product != null)
			{
				string localizedPriceString = product.metadata.localizedPriceString;
				if (!string.IsNullOrEmpty(localizedPriceString))
				{
					iapPackage.localizedPriceString = localizedPriceString;
                    iapPackage.localizedPrice = product.metadata.localizedPrice;
                    iapPackage.currencyCode = product.metadata.isoCurrencyCode;
					iapPackage.isConnectedToStore = true;
				}
			}
		}

        // Sale packages follow the same rule as the regular list above.
        List<IAPPackage> saleIAPList = GameManager.Instance.GetGameData().GetSaleIAPPackage();
        for (int i = 0; i < saleIAPList.Count; i++)
        {
            IAPPackage iapPackage = saleIAPList[i];
            string productID = iapPackage.productID;
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productID);
            if (product != null)
            {
                string localizedPriceString = product.metadata.localizedPriceString;
                if (!string.IsNullOrEmpty(localizedPriceString))
                {
                    iapPackage.localizedPriceString = localizedPriceString;
                    iapPackage.localizedPrice = product.metadata.localizedPrice;
                    iapPackage.currencyCode = product.metadata.isoCurrencyCode;
                    iapPackage.isConnectedToStore = true;
                }
            }
        }
    }
}
