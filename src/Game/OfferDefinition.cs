/*
 * Defines offer rows, each naming its shop and pairing a reward type, id and amount with a price
 * type, id and amount. Alongside are the container for the list and a model that filters offers by
 * shop.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
	[Serializable]
	public class OfferDefData : Definition, IDefItem
	{
		public string id;
		public int def_id;
		public string shop;
		public string reward_type;
		public string reward_id;
		public int reward_amount;
		public string price_type;
		public string price_id;
		public int price_amount;

		public string Id => id;
		public int DefId => def_id;

		public void Parse()
		{
		}
	}

	[Serializable]
	public struct OffersDefData : DefData<OfferDefData>
	{
		public List<OfferDefData> Offers;

		public List<OfferDefData> Data
		{
			get { return Offers; }
			set { Offers = value; }
		}
	}

	public class OffersDefModel : DefModel<OffersDefData, OfferDefData>
	{
		/// <summary>
		/// Builds a new list of the rows whose shop equals idShop by ordinal, case-sensitive
		/// comparison. No match or a missing table gives an empty list.
		/// </summary>
		public List<OfferDefData> GetDefinitionsByShop(string idShop)
		{
			var offers = new List<OfferDefData>();

			if (_table.Offers != null)
			{
				foreach (var rawData in _table.Offers)
				{
					if (rawData.shop == idShop)
					{
						offers.Add(rawData);
					}
				}
			}

			return offers;
		}

	}
}
