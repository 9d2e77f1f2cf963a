// Stand-in for the Android billing plug-in's store: answers on a later frame; purchases are unpaid unless a test calls MakeNextPurchasePaid.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AndroidInAppPurchaseManager
{
    private const int Ok = 0;
    private const int NotPaid = 1;
    private const int NotOwned = 2;

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    private static AndroidInAppPurchaseManager current;
    private static bool nextPurchasePaid;

    private List<string> productIds = new List<string>();
    private AndroidInventory inventoryData = new AndroidInventory();

    static AndroidInAppPurchaseManager()
    {
        Engine.Resetting += Reset;
    }

    public static AndroidInAppPurchaseManager instance
    {
        get
        {
            if (current == null)
            {
                current = new AndroidInAppPurchaseManager();
            }
            return current;
        }
    }

    public AndroidInventory inventory
    {
        get { return inventoryData; }
    }

    // For tests only: the next purchase is paid, so it flows to purchased and then consumed.
    public static void MakeNextPurchasePaid()
    {
        nextPurchasePaid = true;
    }

    public void addProduct(string SKU)
    {
        if (!productIds.Contains(SKU))
        {
            productIds.Add(SKU);
        }
    }

    /// <summary>
    /// The public key is ignored, and setup always reports success on the next frame. A real
    /// billing connection can fail.
    /// </summary>
    public void loadStore(string base64EncodedPublicKey)
    {
        Engine.RunLater(() =>
        {
            if (ActionBillingSetupFinished != null)
            {
                ActionBillingSetupFinished(new BillingResult(Ok, "Billing connected (stand-in store)", null));
            }
        });
    }

    /// <summary>
    /// Each added SKU is listed with the SKU as its title and no price. The real store returns each
    /// product's own title and price.
    /// </summary>
    public void retrieveProducDetails()
    {
        Engine.RunLater(() =>
        {
            inventoryData.products.Clear();
            foreach (string sku in productIds)
            {
                string json = JsonConvert.SerializeObject(new { productId = sku, title = sku });
                inventoryData.products.Add(new GoogleProductTemplate(sku, json));
            }
            if (ActionRetrieveProducsFinished != null)
            {
                ActionRetrieveProducsFinished(new BillingResult(Ok, productIds.Count + " products listed", null));
            }
        });
    }

    /// <summary>
    /// No payment screen opens. The outcome rests only on the test flag, where the real store waits
    /// on the player's choice.
    /// </summary>
    public void purchase(string SKU)
    {
        bool paid = nextPurchasePaid;
        nextPurchasePaid = false;
        GooglePurchaseTemplate record = new GooglePurchaseTemplate(SKU, paid ? "purchased" : "unpaid");
        Engine.RunLater(() =>
        {
            BillingResult result;
            if (paid)
            {
                inventoryData.AddPurchase(record);
                result = new BillingResult(Ok, "Purchased " + SKU, record);
            }
            else
            {
                result = new BillingResult(NotPaid, "Not paid: the stand-in store takes no payment", record);
            }
            if (ActionProductPurchased != null)
            {
                ActionProductPurchased(result);
            }
        });
    }

    public void consume(string SKU)
    {
        Engine.RunLater(() =>
        {
            GooglePurchaseTemplate record = inventoryData.TakePurchase(SKU);
            BillingResult result;
            if (record != null)
            {
                result = new BillingResult(Ok, "Consumed " + SKU, record);
            }
            else
            {
                result = new BillingResult(NotOwned, "Not owned: " + SKU, new GooglePurchaseTemplate(SKU, "not owned"));
            }
            if (ActionProductConsumed != null)
            {
                ActionProductConsumed(result);
            }
        });
    }

    private static void Reset()
    {
        current = null;
        nextPurchasePaid = false;
        ActionProductPurchased = null;
        ActionProductConsumed = null;
        ActionBillingSetupFinished = null;
        ActionRetrieveProducsFinished = null;
    }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();

    private List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string SKU)
    {
        return purchases.Exists(p => p.SKU == SKU);
    }

    internal void AddPurchase(GooglePurchaseTemplate purchase)
    {
        purchases.Add(purchase);
    }

    internal GooglePurchaseTemplate TakePurchase(string SKU)
    {
        GooglePurchaseTemplate purchase = purchases.Find(p => p.SKU == SKU);
        if (purchase != null)
        {
            purchases.Remove(purchase);
        }
        return purchase;
    }
}
