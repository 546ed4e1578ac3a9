/*
 * Builds lookup tables from fight-position rows and answers offset queries against them. Parse
 * fills a row-id keyed map of vertical offsets per column and a map of horizontal lane offsets,
 * and the GetOffset methods only read those maps afterwards. Squad positions are turned into a
 * line and column pair before the vertical lookup.
 */
namespace DalleMex.Game
{
	using System.Collections.Generic;
	using CatsApplication;

	public class FightPositionDefModel : DefModel<FightPositionsDefData, FightPositionDefData>
	{
		private readonly Dictionary<int, Dictionary<int, int>> _mapOffsetsY = new Dictionary<int, Dictionary<int, int>>();

		private readonly Dictionary<int, float> _offsetsX = new Dictionary<int, float>();

	    public FightPositionDefModel()
		{

		}

		public int GetOffsetY(int squadPositionindex)
		{
			var srcSquadPosition = squadPositionindex;
			switch (srcSquadPosition)
			{
				case 0: return GetOffsetY(1, 0);
				case 1: return GetOffsetY(0, 0);
				case 2: return GetOffsetY(2, 0);
				case 3: return GetOffsetY(1, 1);
				case 4: return GetOffsetY(0, 1);
				case 5: return GetOffsetY(2, 1);
				case 6: return GetOffsetY(1, 2);
				case 7: return GetOffsetY(0, 2);
				case 8: return GetOffsetY(2, 2);
				default:
					Log.Warning("FightPositionDefModel.GetOffset is missing position for squad position index:" + srcSquadPosition);
					return 0;
			}
		}

		public int GetOffsetY(int line, int column)
		{
			if (!_mapOffsetsY.ContainsKey(line))
			{
				Log.Warning("FightPositionDefModel.GetOffset is missing position for line:" + line);
				return 0;
			}

			if (!_mapOffsetsY[line].ContainsKey(column))
			{
				Log.Warning("FightPositionDefModel.GetOffset is missing position for column:" + column);
				return 0;
			}

			return _mapOffsetsY[line][column];
		}

		public float GetOffsetX(int lane)
		{
			// An unknown lane has no fallback and throws KeyNotFoundException.
			return _offsetsX[lane];
		}

		public override void Parse()
		{
			base.Parse();
			FightPositionsDefData tableData = GetData();
			foreach (FightPositionDefData item in tableData.Data)
			{
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				dictionary.Add(0, item.c1);
				dictionary.Add(1, item.c2);
				dictionary.Add(2, item.c3);
				// Row ids must be unique and Parse may run only once, because Add throws on a
				// repeated key and these maps are never cleared.
				_mapOffsetsY.Add(item.id, dictionary);
				_offsetsX.Add(item.id, item.fight_lane_offset_x);
			}
		}
	}	
}
