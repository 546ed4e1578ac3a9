/*
 * Player item lookups, creation, upgrade and disassembly pricing, comparers, and the best item per
 * ItemType.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IItemModel
	{
		List<IItemDataReadOnly> PlayerItemsReadOnly { get; }

		ItemData GetItemsById(int itemId);

		List<IItemDataReadOnly> GetItemsByType(ItemType type);

		ItemDefData GetNextUpgrade(int itemDefId);

		List<Price> GetUpgradePrice(int startDefId, int itemDefId);

		ItemData CreateNewItemData(int definitionId, long amount);

		List<Reward> GetDissasembleRewards(int itemDefId, long amount);

		/// <summary>
		/// Comparison-shaped methods usable with List&lt;IItemDataReadOnly&gt;.Sort; the ascending
		/// and default orders are separate members.
		/// </summary>
		int SortByLevelAscending(IItemDataReadOnly x, IItemDataReadOnly y);

		int SortByLevel(IItemDataReadOnly x, IItemDataReadOnly y);

		IItemDataReadOnly GetBestItem(ItemType itemType);
	}
}
