/*
 * Completes purchases locally, without any store. PurchaseWithId at once raises PurchaseCompleted
 * with the matching product from the settings given to Init. The receipt's Payload is a default
 * AndroidPayload serialized to JSON.
 */
using System;
using DalleMex.Libraries.Payments;
using UnityEngine;

public class DummyPurchasesManager : IPurchasesManager
{
    public event PurchaseCompletedEventHandler PurchaseCompleted;
    public event PurchaseFailedEventHandler PurchaseFailed;

    private PurchasesSettings _settings;

    public void Init(PurchasesSettings settings)
    {
        _settings = settings;
    }

    public void Dispose()
    {
        _settings = null;
    }

    public void PurchaseWithId(string productId)
    {
        Receipt receipt = new Receipt();
        receipt.Payload = JsonUtility.ToJson(new AndroidPayload());
        // Init must have run first, because the lookup reads the stored settings. An id that is
        // not in the settings gives a null product in the event.
        PurchaseCompleted?.Invoke(GetIAPProductById(productId), receipt);
    }

    public ProductInfo GetProductInfo(string productId)
    {
        return new ProductInfo();
    }

    public void ConfirmPendingPurchase(string productId)
    {
    }

    public ProductDefinition GetIAPProductById(string productId)
    {
        foreach (var product in _settings.Products)
        {
            if (product.Id.Equals(productId))
            {
                return product;
            }
        }

        return null;
    }
}
