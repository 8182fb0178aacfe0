/*
 * Connects the skin catalogue to Unity IAP. Each skin with a purchase id is registered as a
 * non-consumable product, and purchases are started by product id. A completed purchase equips and
 * unlocks the matching skin, saves, and broadcasts a UI refresh. The store controller and
 * extension provider are static, so initialization done by one instance is shared by later ones,
 * and Start skips it once a controller exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class MyIAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized; stays null until store initialization succeeds.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider storeExtensionProvider;

    // Use this for initialization
    void Start()
    {
        if (storeController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        GameManager.SkinArray skins = GameManager.Instance.skins;
        for (int i = 0; i < skins.Length; i++)
        {
            // Skins without a purchase id are left out, so they cannot be bought through the
            // store.
            if(!string.IsNullOrEmpty(skins[i].parchaseId))
                builder.AddProduct(skins[i].parchaseId, ProductType.NonConsumable);
        }

        // Initialization is asynchronous; the result arrives later in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null;
    }

    public void BuyProduct(string productId)
    {
        if (IsInitialized())
        {

            Product product = storeController.products.WithID(productId);

            // product may be null when the id was never registered in InitializePurchasing.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                storeController.InitiatePurchase(product);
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
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on iOS and macOS, through the Apple extension; restored
        // transactions arrive through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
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

        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        GameManager.SkinArray skins = GameManager.Instance.skins;
        for (int i = 0; i < skins.Length; i++)
        {
            // Ordinal comparison, so the ids must match exactly, including case.
            if (string.Equals(args.purchasedProduct.definition.id, skins[i].parchaseId, System.StringComparison.Ordinal))
            {
                // The bought skin becomes the current one before it is recorded as owned and the
                // data is saved.
                GameManager.Instance.data.currentSkinId = skins[i].id;
                GameManager.Instance.OpenSkin(skins[i].id);
                GameManager.Instance.Save();

                Debug.Log("OnProcessPurchase Completed: " + args.purchasedProduct.definition.id);

                Messenger.Invoke(Events.OnUIUpdated);

                MyAnalytics.CustomEvent(MyAnalytics.PurchasesSkinCompleted,new Dictionary<string,object> { { "skin_id", skins[i].id } });
                
                return PurchaseProcessingResult.Complete;

            }
        }
        
        Debug.Log("OnProcessPurchase : " + args.purchasedProduct.definition.id);

        // A product that matches no skin returns Pending, which leaves the transaction unfinished
        // in Unity IAP.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
