namespace DalleMex.Game
{
	using SQLite4Unity3d;
	using System;
	using CatsApplication;

	/// <summary>
	/// Fight position definition data.
	/// </summary>
	[Serializable]
	[TableAttribute("FightsPositions")]
	public class FightPositionDefData : Definition, IDefItem
	{
		#region DefData fields

		/// <summary>
		/// Fight position row identifier.
		/// </summary>
		public int id;

		/// <summary>
		/// Offset for the first column.
		/// </summary>
		public int c1;

		/// <summary>
		/// Offset for the second column.
		/// </summary>
		public int c2;

		/// <summary>
		/// Offset for the third column.
		/// </summary>
		public int c3;

		/// <summary>
		/// Horizontal offset of the fight lane.
		/// </summary>
		public float fight_lane_offset_x;

		#endregion

		/// <summary>
		/// Class constructor.
		/// </summary>
		public FightPositionDefData() { }

		/// <summary>
		/// Gets string identifier.
		/// </summary>
		public string Id => id.ToString();

		/// <summary>
		/// Returns definition id from database.
		/// </summary>
		public int DefId => id;

		/// <summary>
		/// Parsing is not used here.
		/// </summary>
		public void Parse()
		{

		}
	}	
}
