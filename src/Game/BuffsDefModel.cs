/*
 * Collects the icon path of every buff in the loaded table, in table order, for preloading. Empty
 * icon strings are added too.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
	public class BuffsDefModel : DefModel<BuffsDefData, BuffDefData> 
	{
		public override List<string> GetAssetsToPreload()
		{
			List<string> toPreload = new List<string>();
			foreach (BuffDefData dataItem in _table.Buffs)
			{
				toPreload.Add(dataItem.icon);
			}
			return toPreload;
		}
	}
}
