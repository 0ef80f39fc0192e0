/*
 * Sets up Unity IAP with every coin and diamond product the server gives, each a consumable keyed
 * by its productName, and acts as the store's listener. Once the store is ready, each product's
 * store metadata is copied onto its InAppData and the coin and diamond buy lists are redrawn.
 * BuyProductID checks the store and the product before it starts a purchase and records the
 * purchase in currentPurchaseID, which success or failure clears. A completed purchase's receipt
 * and user id are saved to PlayerPrefs, and the receipt goes to MultiPlayerManager for validation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases of coins and diamonds: the store is set up with the server's products, a bought
/// product's receipt and buyer are kept until the server has validated the receipt.
/// </summary>
public class InAppManager : MonoBehaviour, IStoreListener
{
    public static InAppManager instance;
    public const string PREFS_LASTPURCHASERECIPT = "last_purchase_receipt";
    public const string PREFS_LASTPURCHASEUSERID = "last_purchase_userid";
    /// <summary>
    /// Not empty only between BuyProductID starting a purchase and ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    public static string currentPurchaseID = string.Empty;
    public static bool isInAppDataFetchedFromServer = false;

    IStoreController storeController;
    List<InAppData> allProducts = new List<InAppData>();

    void Awake()
    {
        instance = this;
    }

    public void InitializePurchasing(List<InAppData> coinProducts, List<InAppData> diamondProducts)
    {
        // Once the store is up, later calls are ignored even when they bring new product lists;
        // after a failed start the controller is still null, so a later call tries again.
        if (storeController != null)
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        allProducts = new List<InAppData>(coinProducts);
        allProducts.AddRange(diamondProducts);
        foreach (InAppData product in allProducts)
        {
            builder.AddProduct(product.productName, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        Debug.Log("BuyProductID = " + productId);
        // Null until OnInitialized runs, and it stays null if initialization failed.
        if (storeController == null)
        {
            ShowStoreMessage("The store is not available right now. Please try again later.");
            return;
        }
        Product product = storeController.products.WithID(productId);
        // WithID gives null for an id that is not in the configuration built from the server's
        // products.
        if (product == null || !product.availableToPurchase)
        {
            ShowStoreMessage("This product is not available.");
            return;
        }
        currentPurchaseID = productId;
        storeController.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("InAppManager OnInitialized");
        storeController = controller;
        foreach (InAppData product in allProducts)
        {
            Product storeProduct = controller.products.WithID(product.productName);
            // A product the store does not return keeps its metadata unset.
            if (storeProduct != null)
                product.productMetadata = storeProduct.metadata;
        }

        UIManager.instance.ClearUIOfGetMoreCoinsOrDiamondsListFromPanel();
        foreach (InAppData product in MultiPlayerManager.instance.inAppCoinData)
        {
            UIManager.instance.DrawUIOfGetMoreCoinsInPanel(product.productDisplayValue, product.productPrice, product.productName);
        }
        foreach (InAppData product in MultiPlayerManager.instance.inAppDiamondData)
        {
            UIManager.instance.DrawUIOfGetMoreDiamondsInPanel(product.productDisplayValue, product.productPrice, product.productName);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("InAppManager OnInitializeFailed = " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("ProcessPurchase = " + e.purchasedProduct.definition.id);
        PlayerPrefs.SetString(PREFS_LASTPURCHASERECIPT, e.purchasedProduct.receipt);
        PlayerPrefs.SetString(PREFS_LASTPURCHASEUSERID, MultiPlayerManager.USER_ID);
        currentPurchaseID = string.Empty;
        MultiPlayerManager.instance.RequestRecieptValidation(e.purchasedProduct.receipt);
        // Complete tells Unity IAP the purchase is finished and will not be passed to
        // ProcessPurchase again. After that, the receipt saved in PlayerPrefs is what remains if
        // validation does not get through.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed = " + product.definition.id + " : " + failureReason);
        currentPurchaseID = string.Empty;
        ShowStoreMessage("Purchase failed: " + failureReason);
    }

    void ShowStoreMessage(string message)
    {
        UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
        UIManager.instance.MessageDialogue(message);
    }
}
