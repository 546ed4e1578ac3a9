/*
 * Turns purchased product ids into rewards and hands out rewards for payments still waiting in
 * session data stored under the "unclaimed_payments" key.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
public class ProductsModel : GameModel
{
    public const string CURRENCY_SHOP_PRODUCT_PREFIX = "CS";

    private readonly ProductsSessionModel _productsSessionModel;

    public ProductsModel(GameContext gameContext) : base(gameContext)
    {
        _progressModelEnvelope = new ProductsEnvelope();
        gameContext.RegisterEnvelope("unclaimed_payments", typeof(ProductsEnvelope));

        _productsSessionModel = new ProductsSessionModel();
        gameContext.RegisterSessionModel("unclaimed_payments", _productsSessionModel);
    }

	public Reward GetRewardFromProduct(string productId)
	{
        // Ids are a two-character prefix followed by an integer local id, so "CS12" means currency
        // shop entry 12; shorter or non-numeric ids throw here.
        string productType = productId.Substring(0, 2);
        int localId = Int32.Parse(productId.Substring(2));

        Reward reward = new Reward();

        switch (productType)
        {
            case CURRENCY_SHOP_PRODUCT_PREFIX:
                OfferDefData offerDefData = _gameContext.DefinitionsModel.OffersDefModel.GetDefinition(localId, false);
                reward = _gameContext.OffersModel.GetOfferReward(offerDefData.id);
                break;
            // Unknown prefixes are logged and give a default Reward.
            default:
                Log.Error("Unknown productId:" + productId);
                break;
        }

        return reward;
    }

    public void ClaimReward(int paymentId, string productId)
    {
        Reward reward = GetRewardFromProduct(productId);

        // The payment entry is removed before the reward is granted, and nothing is removed when
        // no payment has that id.
        _productsSessionModel.RemovePayment(paymentId);

        _gameContext.RewardsModel.Add(reward);
	}

    public bool HasUnclaimedProducts()
    {
        return _productsSessionModel.GetData().Payments.Count > 0;
    }

    public List<ProductSessionData> GetUnclaimedProducts()
    {
        return _productsSessionModel.GetData().Payments;
    }
}
}
