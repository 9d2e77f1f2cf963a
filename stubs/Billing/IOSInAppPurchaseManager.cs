// Stand-in for the iOS store plug-in: store loading answers on a later frame; every purchase fails.
using System;
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public class IOSInAppPurchaseManager
{
    private static IOSInAppPurchaseManager current;

    public event Action<ISN_Result> OnStoreKitInitComplete;
    public event Action<IOSStoreKitResponse> OnTransactionComplete;

    private List<string> productIds = new List<string>();

    static IOSInAppPurchaseManager()
    {
        Engine.Resetting += Reset;
    }

    public static IOSInAppPurchaseManager instance
    {
        get
        {
            if (current == null)
            {
                current = new IOSInAppPurchaseManager();
            }
            return current;
        }
    }

    public void addProductId(string productId)
    {
        if (!productIds.Contains(productId))
        {
            productIds.Add(productId);
        }
    }

    // The listened events (a failed restore, a verification) never happen here: nothing is
    // restored and no purchase succeeds, so no listener is kept.
    public void addEventListener(string eventName, Action handler)
    {
    }

    public void addEventListener(string eventName, Action<CEvent> handler)
    {
    }

    public void loadStore()
    {
        Engine.RunLater(() =>
        {
            Debug.Log("[IOSStore] Store loaded with " + productIds.Count + " products");
            if (OnStoreKitInitComplete != null)
            {
                OnStoreKitInitComplete(new ISN_Result());
            }
        });
    }

    public void buyProduct(string productId)
    {
        Engine.RunLater(() =>
        {
            IOSStoreKitError error = new IOSStoreKitError(1, "Not paid: the stand-in store takes no payment");
            if (OnTransactionComplete != null)
            {
                OnTransactionComplete(new IOSStoreKitResponse(productId, InAppPurchaseState.Failed, error));
            }
        });
    }

    private static void Reset()
    {
        current = null;
    }
}
