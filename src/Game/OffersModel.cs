/*
 * Turns offer definitions into typed Reward and Price values. The offer row supplies a type name,
 * a text id and an amount. The type name is converted to an enum, and the text id is resolved to a
 * numeric id by RewardsModel or PriceModel.
 */
using System;
using System.Collections.Generic;
using DalleMex.Game;
using Shared.Utils;

namespace DalleMex.Game
{
	public class OffersModel : GameModel, IOffersModel
	{
		private readonly OffersDefModel _offersDefModel;
		private readonly RewardsModel _rewardsModel;
		private readonly PriceModel _priceModel;

		public OffersModel(GameContext gameContext) : base(gameContext)
		{
			_offersDefModel = gameContext.DefinitionsModel.OffersDefModel;
			_rewardsModel = gameContext.RewardsModel;
			_priceModel = gameContext.PriceModel;
		}

		/// <summary>
		/// Reward and Price are built the same way: the type comes from the string field, the
		/// numeric id is resolved for that type, and the amount is copied unchanged.
		/// </summary>
		public Reward GetOfferReward(string offerId)
		{
			var reward = new Reward();
			var def = _offersDefModel.GetDefinition(offerId);

			reward.RewardType = def.reward_type.ToEnum<RewardType>();
			reward.TypeId = _rewardsModel.GetRewardDefId(reward.RewardType, def.reward_id);
			reward.Amount = def.reward_amount;

			return reward;
		}

		public Price GetOfferPrice(string offerId)
		{
			var price = new Price();
			var def = _offersDefModel.GetDefinition(offerId);

			price.Type = def.price_type.ToEnum<PriceType>();
			price.Id = _priceModel.GetPriceDefId(price.Type, def.price_id);
			price.Amount = def.price_amount;

			return price;
		}

		/// <summary>
		/// The shop is matched by its enum name, so an offer's shop field must spell that name
		/// exactly, case included.
		/// </summary>
		public List<OfferDefData> GetOffers(CurrencyShop shop)
		{
			return _offersDefModel.GetDefinitionsByShop(shop.ToString());
		}

		public List<OfferDefData> GetOffers()
		{
			return _offersDefModel.GetDefinitions();
		}
	}
}
