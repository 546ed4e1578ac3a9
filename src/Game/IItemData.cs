/*
 * Read-only item view with amount, stats, ids, level and type, plus price and reward helpers that
 * take their models as arguments.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IItemDataReadOnly
	{
		long GetAmount();

		string GetName();

		List<Price> GetCraftPrice(IPriceModel priceModel, long amount);

		List<StatData> Stats {
			get;
		}

		string DefId {
			get;
		}
		
		int def_id { get; }

		int GetLevel();

		string GetAssetId();

		bool IsEmpty();

		ItemType GetItemType();

		List<Reward> GetSellRewards(IRewardsModel rewardsModel);
	}

	/// <summary>
	/// None is 0, and so it is the default.
	/// </summary>
	public enum ItemType
	{
		None,
		Armor,
		Gloves,
		Jewerly,
		Boots
	}
}
