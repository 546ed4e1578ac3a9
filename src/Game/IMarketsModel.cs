/*
 * Markets by string id, each with a free-refresh timer, a refresh price and a create check.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IMarketsModel
	{
		Dictionary<string, MarketModel> Markets { get; }

		double SecondsToFreeRefresh(string marketId);

		Price GetRefreshPrice(string marketId);

		bool CanBeFreeRefreshed(string marketId);

		bool NeedCreate(string marketId);
	}
}
