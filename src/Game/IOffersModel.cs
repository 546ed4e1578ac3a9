/*
 * Offer rewards and prices by string id, and offer lists, either all or per CurrencyShop.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IOffersModel
	{
		Reward GetOfferReward(string offerId);

		Price GetOfferPrice(string offerId);

		List<OfferDefData> GetOffers(CurrencyShop shop);
		List<OfferDefData> GetOffers();
	}
}
