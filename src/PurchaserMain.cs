/*
 * Wraps Unity IAP for a fixed set of non-consumable products: five map ids (numbers 3 to 7) and
 * one expansion id. A single persistent instance registers these products at startup. Store
 * results come back through the IStoreListener methods, which fill the shared static controller
 * and extension provider. A buy call stores the caller's callback under the product id and starts
 * the purchase; whichever response then arrives for that id (processed, failed or deferred)
 * removes the callback and invokes it once. Valid, recognized purchases are saved in GlobalPrefs,
 * which IsProductBought later reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class Purchaser : MonoBehaviour, IStoreListener {

    #region Delegates and events
    public delegate void OnAnyPurchaseSuccesHandler(Purchaser sender);

    /// <summary>
    /// Raised once for each valid, recognized purchase in ProcessPurchase, after the product is
    /// saved as bought, even when no callback is waiting for it.
    /// </summary>
    public event OnAnyPurchaseSuccesHandler OnAnyPurchaseSucces;

    #endregion

    /// <summary>
    /// Static, so the store connection outlives any one instance. OnInitialized sets this and
    /// m_StoreController together; both stay null until then, and IsUnityPurchaserInitialized tests
    /// both.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;
    private static IStoreController m_StoreController = null;

    private static Purchaser instance;
    public static Purchaser Instance { get { return instance; } }

    /// <summary>
    /// Maps a product id to the callback of the purchase in flight for it. It holds at most one
    /// callback per id, and each result handler removes the entry it uses.
    /// </summary>
    private Dictionary<string, OnPurchaseResultHandler> productsCallbacks = new Dictionary<string, OnPurchaseResultHandler>();

    /// <summary>
    /// The first instance becomes Instance and survives scene loads. Any later copy destroys its
    /// own GameObject, so Instance keeps pointing at the first one.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start() {
        // Skips setup when an earlier instance already left a store controller in the static
        // field.
        if (m_StoreController == null) {
            InitializeUnityPurchasingModule();
        }
    }

    protected void InitializeUnityPurchasingModule() {
        // IsUnityPurchaserPlatform returns true in every case, so only the initialization state
        // decides whether setup runs.
        if (!IsUnityPurchaserInitialized() && IsUnityPurchaserPlatform()) {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // All six products are registered as NonConsumable. An id not added here is not found
            // by WithID in BuyProduct, so it can't be bought.
            builder.AddProduct(GlobalConsts.GetMapInAppID(3), ProductType.NonConsumable);
            builder.AddProduct(GlobalConsts.GetMapInAppID(4), ProductType.NonConsumable);
            builder.AddProduct(GlobalConsts.GetMapInAppID(5), ProductType.NonConsumable);
            builder.AddProduct(GlobalConsts.GetMapInAppID(6), ProductType.NonConsumable);
            builder.AddProduct(GlobalConsts.GetMapInAppID(7), ProductType.NonConsumable);
            builder.AddProduct(GlobalConsts.GetMountainsExpansionInAppID(), ProductType.NonConsumable);

            // Initialization is asynchronous; the outcome arrives later in OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }
    }

    protected bool IsUnityPurchaserInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    protected bool IsUnityPurchaserPlatform() {
        bool retVal = true;

        return retVal;
    }


    public void BuyMap(int mapNumber, OnPurchaseResultHandler callback) {
        BuyProduct(GlobalConsts.GetMapInAppID(mapNumber), callback);
    }

    public void BuyMountainsExpansion(OnPurchaseResultHandler callback) {
        BuyProduct(GlobalConsts.GetMountainsExpansionInAppID(), callback);
    }

    /// <summary>
    /// Returns the store's localized price text. It returns an empty string when the id is empty,
    /// the store isn't initialized, or the product is unknown or not available to purchase.
    /// </summary>
    public string GetPriceStringOfProduct(string inAppId) {
        string retVal = string.Empty;
        if (!string.IsNullOrEmpty(inAppId) && IsUnityPurchaserInitialized()) {
            Product product = m_StoreController.products.WithID(inAppId);
            if (product != null && product.availableToPurchase) {
                retVal = product.metadata.localizedPriceString;
            }
        }

        return retVal;
    }

    /// <summary>
    /// True only when the store is initialized, the id is registered with it, and GlobalPrefs
    /// records it as bought. Before initialization this returns false even for a product already
    /// saved as bought.
    /// </summary>
    public bool IsProductBought(string inAppID) {

        bool retVal = false;

        if (!string.IsNullOrEmpty(inAppID) && IsUnityPurchaserInitialized()) {
            Product product = m_StoreController.products.WithID(inAppID);
            if (product != null) {
                retVal = GlobalPrefs.IsProductBought(inAppID);
            }
        }

        return retVal;
    }

    /// <summary>
    /// On success the result arrives later through the stored callback. When the store isn't ready
    /// or the product can't be bought, the callback is invoked at once with Failed.
    /// </summary>
    void BuyProduct(string productId, OnPurchaseResultHandler callback) {

        if (IsUnityPurchaserInitialized()) {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) {

                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// .. remember to handle the result in ProcessPurchase()
                // A second purchase of the same id before the first one resolves replaces the
                // earlier callback, so only the latest caller hears the result.
                if (productsCallbacks.ContainsKey(productId)) {
                    productsCallbacks[productId] = callback;
                }
                else {
                    productsCallbacks.Add(productId, callback);
                }
                m_StoreController.InitiatePurchase(product);
            }
            else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                if (callback != null) {
                    callback(PurchaseResult.Failed, "Not purchasing product, either is not found or is not available for purchase.");
                }
            }
        }
        else {
            Debug.Log("BuyProductID FAIL. Not initialized.");

            if (callback != null) {
                callback(PurchaseResult.Failed, "Transaction system not initialized.");
            }
        }
    }

    /// <summary>
    /// Restore is offered only after initialization, and only on iPhone, macOS and tvOS players.
    /// </summary>
    public bool IsRestoreOptionAvailable() {

        bool retVal = false;

        if (IsUnityPurchaserInitialized()) {
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.tvOS) {

                retVal = true;
            }
            else {
                Debug.Log("RestorePurchases can not proceed. Not supported on this platform. Current = " + Application.platform);

            }
        }
        else {
            Debug.Log("RestorePurchases can not proceed. Not initialized.");
        }

        return retVal;
    }

    public void RestorePurchases(Action<bool> callback) {
        if (IsRestoreOptionAvailable()) {

            Debug.Log("RestorePurchases started ...");

            // Restored purchases arrive in ProcessPurchase with no stored callback, so they only
            // update GlobalPrefs and raise OnAnyPurchaseSucces. This callback only receives the
            // boolean result of the restore request.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                if (callback != null) {
                    callback(result);
                }
            });
        }
        else {
            if (callback != null) {
                callback(false);
            }
        }
    }

    #region Unity Purchasing implementation

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {

        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Sends purchases that wait for approval to OnDeferred whenever the Apple extension is
        // present.
        var appleExtensions = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
        if (appleExtensions != null) {
            appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // A purchase counts as valid here only if the product carries a receipt.
        bool validPurchase = IsReceiptValid(args.purchasedProduct);
        OnPurchaseResultHandler callback = null;

        // The callback is taken out before any branch runs, so it is used at most once whatever
        // the outcome.
        if (productsCallbacks.ContainsKey(args.purchasedProduct.definition.id)) {
            callback = productsCallbacks[args.purchasedProduct.definition.id];
            productsCallbacks.Remove(args.purchasedProduct.definition.id);
        }

        if (validPurchase) {
            Analytics.Transaction(args.purchasedProduct.definition.id, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.receipt, null, true);
            bool productSucces = false;

            // Recognized ids are the expansion id and the map ids for numbers 1 to 7, compared
            // ordinally. For example, an id equal to GetMapInAppID(4) sets productSucces on the
            // loop's fourth pass.
            if (string.Equals(args.purchasedProduct.definition.id, GlobalConsts.GetMountainsExpansionInAppID(), StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                productSucces = true;
            }
            else {
                for (int i = 1; i <= 7; ++i) {
                    if (string.Equals(args.purchasedProduct.definition.id, GlobalConsts.GetMapInAppID(i), StringComparison.Ordinal)) {
                        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                        productSucces = true;
                    }
                }
            }

            // A valid but unrecognized product is only logged as an error: nothing is saved, no
            // event is raised and its callback is not invoked.
            if (!productSucces) {
                Debug.LogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
            else {
                GlobalPrefs.SetProductAsBought(args.purchasedProduct.definition.id);

                if (OnAnyPurchaseSucces != null) {
                    OnAnyPurchaseSucces(this);
                }

                if (callback != null) {
                    callback(PurchaseResult.Succes, string.Empty);
                }
            }
        }
        else {
            if (callback != null) {
                callback(PurchaseResult.Failed, "Invalid receipt, not unlocking content");
            }
        }
        // Complete is returned on every path, which tells the store the transaction is finished
        // even when the receipt check failed or the id was not recognized.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Treats itemID as bought: raises the success event, logs an analytics transaction with a
    /// fixed amount and currency, and resolves any pending callback with success. It does not write
    /// to GlobalPrefs.
    /// </summary>
    private void OnSteamDLCBought(string itemID) {
        if (OnAnyPurchaseSucces != null) {
            OnAnyPurchaseSucces(this);
        }
        Analytics.Transaction(itemID, 4.00m, "USD", null, null);

        OnPurchaseResultHandler callback = null;
        if (productsCallbacks.ContainsKey(itemID)) {
            callback = productsCallbacks[itemID];
            productsCallbacks.Remove(itemID);
        }

        if (callback != null) {
            callback(PurchaseResult.Succes, string.Empty);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // The log shows the store-specific id, but the callback is looked up by definition id, the
        // key that BuyProduct used.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        OnPurchaseResultHandler callback = null;
        if (productsCallbacks.ContainsKey(product.definition.id)) {
            callback = productsCallbacks[product.definition.id];
            productsCallbacks.Remove(product.definition.id);
        }

        if (callback != null) {
            if (callback != null) {
                callback(PurchaseResult.Failed, "Purchase Failed. Reson: " + failureReason.ToString());
            }
        }
    }

    /// <summary>
    /// Ends the caller's wait with Deferred and drops the callback. If the purchase is approved
    /// later, it reaches ProcessPurchase with no callback, so only the event and GlobalPrefs
    /// reflect it.
    /// </summary>
    void OnDeferred(Product product) {

        Debug.Log("Purchase deferred: " + product.definition.id);

        OnPurchaseResultHandler callback = null;
        if (productsCallbacks.ContainsKey(product.definition.id)) {
            callback = productsCallbacks[product.definition.id];
            productsCallbacks.Remove(product.definition.id);
        }

        if (callback != null) {
            callback(PurchaseResult.Deferred, "The purchase is waiting for approval");
        }

    }

    private bool IsReceiptValid(Product product) {
        bool retVal = product.hasReceipt;

        return retVal;
    }

    #endregion
}
