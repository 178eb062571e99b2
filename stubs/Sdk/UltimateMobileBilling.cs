// Stand-in for the billing part of the Ultimate Mobile plugin (UM_*). It connects, lists the
// products registered in its catalogue (the plugin's settings asset; the host fills it) with a
// price and currency, and answers every purchase unpaid: not successful. Only a test's own call
// may set AnswerPaid so that a purchase succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}

public class GooglePurchaseTemplate
{
    public string OrderId, Signature, OriginalJson, SKU;
}

public class UM_InAppProduct
{
    public string id;
    public float ActualPriceValue;
    public string CurrencyCode;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo;
}

public class UM_InAppPurchaseManager
{
    static readonly Dictionary<string, UM_InAppProduct> catalogue = new Dictionary<string, UM_InAppProduct>();
    public static UM_InAppPurchaseManager Client { get; private set; } = new UM_InAppPurchaseManager();

    static UM_InAppPurchaseManager() => Engine.OnReset += () => Client = new UM_InAppPurchaseManager();

    /// <summary>Adds a product to the store's catalogue.</summary>
    public static void AddProduct(string id, float price, string currencyCode) =>
        catalogue[id] = new UM_InAppProduct { id = id, ActualPriceValue = price, CurrencyCode = currencyCode };
    public static UM_InAppProduct GetProductById(string id) => catalogue.TryGetValue(id, out UM_InAppProduct p) ? p : null;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public bool IsConnected { get; private set; }
    /// <summary>Set only by a test: purchases then succeed.</summary>
    public bool AnswerPaid;
    public readonly List<string> Consumed = new List<string>();

    public void Connect() => Engine.Schedule(0f, () =>
    {
        IsConnected = true;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true, message = "Billing connected" });
    });

    public void Purchase(string productId)
    {
        UM_InAppProduct product = GetProductById(productId) ?? new UM_InAppProduct { id = productId };
        Debug.Log("Billing: purchase of " + productId + (AnswerPaid ? " paid" : " not paid"));
        var result = new UM_PurchaseResult { isSuccess = AnswerPaid, product = product };
        if (AnswerPaid)
        {
            string order = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
            result.Google_PurchaseInfo = new GooglePurchaseTemplate
            {
                OrderId = order, SKU = productId, Signature = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                OriginalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + productId + "\"}"
            };
        }
        Engine.Schedule(0f, () => OnPurchaseFinished?.Invoke(result));
    }

    public void Consume(UM_InAppProduct product) { Consumed.Add(product.id); Debug.Log("Billing: consumed " + product.id); }
    public bool IsProductPurchased(string productId) => false;
    public void RestorePurchases() => Debug.Log("Billing: nothing to restore");
}
