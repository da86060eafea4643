/*
 * Registers three consumable coin packs and one non-consumable no-ads product with Unity IAP at
 * Start, then keeps the controller the store hands to OnInitialized. Until that arrives, buying
 * only logs a failure and GetLocalPrices returns without reading anything. The Buy methods start a
 * purchase; ProcessPurchase then grants it, adding coins to Control.coin, saving them and
 * refreshing the coin panel, or setting and saving the noads flag that both ad managers check.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The coin store's client of Unity IAP: three coin packs and the no-ads product.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Null until the store calls OnInitialized; IsInitialized tests only this.
    /// </summary>
    private IStoreController m_StoreController;

    public static string kProductIDCoins1 = "coins1";
    public static string kProductIDCoins2 = "coins2";
    public static string kProductIDCoins3 = "coins3";
    public static string kProductIDNoAds = "noads";

    /// <summary>
    /// These stay null until GetLocalPrices runs after initialization.
    /// </summary>
    public string price1, price2, price3;

    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDCoins1, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins2, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins3, ProductType.Consumable);
        builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null;
    }

    public void GetLocalPrices()
    {
        if (!IsInitialized())
            return;

        price1 = m_StoreController.products.WithID(kProductIDCoins1).metadata.localizedPriceString;
        price2 = m_StoreController.products.WithID(kProductIDCoins2).metadata.localizedPriceString;
        price3 = m_StoreController.products.WithID(kProductIDCoins3).metadata.localizedPriceString;
    }

    public void BuyCoins1()
    {
        BuyProductID(kProductIDCoins1);
    }

    public void BuyCoins2()
    {
        BuyProductID(kProductIDCoins2);
    }

    public void BuyCoins3()
    {
        BuyProductID(kProductIDCoins3);
    }

    public void BuyNoAds()
    {
        BuyProductID(kProductIDNoAds);
    }

    void BuyProductID(string productId)
    {
        if (!IsInitialized())
        {
            Debug.Log("Purchase failed: the store is not initialized");
            return;
        }

        // WithID gives null for an id the store doesn't know, which counts as unavailable.
        Product product = m_StoreController.products.WithID(productId);
        if (product != null && product.availableToPurchase)
        {
            // The outcome comes back later through ProcessPurchase or OnPurchaseFailed.
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("Purchase failed: " + productId + " is not available");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        // Ids are compared exactly; an id matching none of the four is still reported complete
        // with nothing granted.
        if (String.Equals(id, kProductIDCoins1, StringComparison.Ordinal))
        {
            AddCoins(100);
        }
        else if (String.Equals(id, kProductIDCoins2, StringComparison.Ordinal))
        {
            AddCoins(300);
        }
        else if (String.Equals(id, kProductIDCoins3, StringComparison.Ordinal))
        {
            AddCoins(1000);
        }
        else if (String.Equals(id, kProductIDNoAds, StringComparison.Ordinal))
        {
            // The static flag stops ads in this run; the saved key carries it to later runs.
            Control.noads = 1;
            PlayerPrefs.SetInt("noads", 1);
            PlayerPrefs.Save();
        }
        // Complete tells the store the purchase is handled, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    private void AddCoins(int coins)
    {
        // With 50 coins, buying coins2 leaves 350, saved at once and shown on the coin panel.
        Control.coin += coins;
        PlayerPrefs.SetInt("coin", Control.coin);
        PlayerPrefs.Save();
        Control.control.SetCoinBoa();
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + ", " + failureReason);
    }
}
