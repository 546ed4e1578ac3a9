/*
 * Affordability checks and maximum affordable amounts for a single price or a list, plus price
 * definition ids.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IPriceModel
	{
		bool CheckAmount(Price price);

		bool CheckAmount(List<Price> priceList);

		long GetMaxAmount(Price price);

		long GetMaxAmount(List<Price> price);

		int GetPriceDefId(PriceType priceType, string priceId);
	}
}
