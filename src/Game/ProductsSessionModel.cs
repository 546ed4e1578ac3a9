/*
 * Stores payments not yet claimed, each with a numeric id and a reference string, under the
 * "unclaimed_payments" key. The session model keeps the list set by Load, creating an empty one on
 * the first GetData if nothing was loaded. RemovePayment drops an entry when its reward is
 * claimed.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
[Serializable]
public class ProductsEnvelope : ProgressModelEnvelope
{
    public const string Id = "unclaimed_payments";

    public ProductsSessionData Data;

    public ProductsEnvelope() : base()
    {
        Data = new ProductsSessionData();
    }

    public override string Key
    {
        get { return Id; }
    }

    public override ISessionData GetData()
    {
        return Data;
    }

    public override void SetData(ISessionData sessionData)
    {
        Data = sessionData as ProductsSessionData;
    }
}

[Serializable]
public class ProductSessionData
{
    public int Id;
    public string ReferenceId;
}

[Serializable]
public class ProductsSessionData : ISessionData
{
    public List<ProductSessionData> Payments;

    public ProductsSessionData()
    {
        Payments = new List<ProductSessionData>();
    }
}

public class ProductsSessionModel : ISessionModel
{
    private ProductsSessionData _sessionData;

    public ProductsSessionModel()
    {
    }

    public void Load(ISessionData sessionData)
    {
        _sessionData = sessionData as ProductsSessionData;
    }

    public ISessionData ExportData()
    {
        return _sessionData;
    }

    public ProductsSessionData GetData()
    {
        if (_sessionData == null)
        {
            _sessionData = new ProductsSessionData();
        }

        return _sessionData;
    }

    /// <summary>
    /// Removes only the first payment with this id; a missing id changes nothing. It reads the
    /// stored record directly, so Load or GetData must have set it first.
    /// </summary>
    public void RemovePayment(int paymentId)
    {
        int paymentIdx = -1;
        for (int counter = 0; counter < _sessionData.Payments.Count; counter++)
        {
            if (_sessionData.Payments[counter].Id == paymentId)
            {
                paymentIdx = counter;
                break;
            }
        }

        if (paymentIdx != -1)
        {
            _sessionData.Payments.RemoveAt(paymentIdx);
        }
    }
}
}
