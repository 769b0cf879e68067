/*
 * Starts the purchasing service once at Start with a single non-consumable product. Until
 * OnInitialized hands back the controller and extensions, lookups return null and buy and restore
 * calls only log. Buy and restore show the processing screen. ProcessPurchase, OnPurchaseFailed or
 * the restore callback hide it again. ProcessPurchase forwards the product id to listeners before
 * reporting the purchase complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through the store's purchasing service. A completed purchase (or a restored
/// one) raises OnIAPPurchase with the product id; SettingsController removes ads on it.
/// </summary>
public class IAPController : MonoSingleton<IAPController>, IStoreListener
{
    public delegate void IAPEvent(string id);
    public static event IAPEvent OnIAPPurchase;

    public const string RemoveAdsProductID = "tricksremoveads";

    private IStoreController _storeController;
    private IExtensionProvider _extensions;

    private void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(RemoveAdsProductID, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized
    {
        // Both references arrive together in OnInitialized. A failed initialization leaves them
        // null, and nothing in this class tries again, so the store stays unusable.
        get { return _storeController != null && _extensions != null; }
    }

    public Product GetProduct(string id)
    {
        if (!IsInitialized)
        {
            // Callers passing this null on to BuyItem get the logged refusal instead of a
            // purchase.
            return null;
        }
        return _storeController.products.WithID(id);
    }

    public void BuyItem(Product product)
    {
        if (!IsInitialized || product == null)
        {
            Debug.Log("IAP CONTROLLER: Purchase not possible, store not initialized or no product");
            return;
        }

        // The processing screen stays up until the store answers.
        MonoSingleton<CanvasController>.Instance.ProcessingScreenStatus(true);
        _storeController.InitiatePurchase(product);
    }

    public void RestorePurchases()
    {
        if (!IsInitialized)
        {
            Debug.Log("IAP CONTROLLER: Restore not possible, store not initialized");
            return;
        }

        MonoSingleton<CanvasController>.Instance.ProcessingScreenStatus(true);
        // Restoring goes through the Apple extension. Its callback only logs the result and hides
        // the processing screen.
        _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            Debug.Log("IAP CONTROLLER: Restore finished: " + result);
            MonoSingleton<CanvasController>.Instance.ProcessingScreenStatus(false);
        });
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        _extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP CONTROLLER: Initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string id = e.purchasedProduct.definition.id;

        if (OnIAPPurchase != null)
        {
            OnIAPPurchase(id);
        }

        MonoSingleton<CanvasController>.Instance.ProcessingScreenStatus(false);
        // Complete tells the store the purchase is finished and won't be delivered again, so
        // listeners must apply it during OnIAPPurchase.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("IAP CONTROLLER: Purchase of " + product.definition.id + " failed: " + reason);
        MonoSingleton<CanvasController>.Instance.ProcessingScreenStatus(false);
    }
    #endregion
}
