namespace DalleMex.Game
{
	using SQLite4Unity3d;
	using System;
	using System.Collections.Generic;
	using CatsApplication;

	/// <summary>
	/// Fight offset definition for positioning character in the Fight Lane.
	/// </summary>
	[Serializable]
	[TableAttribute("FightsOffsets")]
	public class FightsOffsetDefData : Definition, IDefItem
	{
		#region DefData fields

		/// <summary>
		/// Fight offset row identifier.
		/// </summary>
		public int id;

		/// <summary>
		/// Definition name.
		/// </summary>
		public string name;

		/// <summary>
		/// Count of fight positions.
		/// </summary>
		public int lines;

		/// <summary>
		/// X position for first character from right.
		/// </summary>
		public int x_1;

		/// <summary>
		/// Width for first character from right.
		/// </summary>
		public int width_1;

		/// <summary>
		/// Scale for first character from right.
		/// </summary>
		public float zoom_1;

		/// <summary>
		/// X position for second character from right.
		/// </summary>
		public int x_2;

		/// <summary>
		/// Width for second character from right.
		/// </summary>
		public int width_2;

		/// <summary>
		/// Scale for second character from right.
		/// </summary>
		public float zoom_2;

		/// <summary>
		/// X position for third character from right.
		/// </summary>
		public int x_3;

		/// <summary>
		/// Width for third character from right.
		/// </summary>
		public int width_3;

		/// <summary>
		/// Scale for third character from right.
		/// </summary>
		public float zoom_3;

		/// <summary>
		/// X position for first character from left.
		/// </summary>
		public int x0;

		/// <summary>
		/// Width for first character from left.
		/// </summary>
		public int width0;

		/// <summary>
		/// Scale for first character from left.
		/// </summary>
		public float zoom0;

		/// <summary>
		/// X position for second character from left.
		/// </summary>
		public int x1;

		/// <summary>
		/// Width for second character from left.
		/// </summary>
		public int width1;

		/// <summary>
		/// Scale for second character from left.
		/// </summary>
		public float zoom1;

		/// <summary>
		/// X position for third character from left.
		/// </summary>
		public int x2;

		/// <summary>
		/// Width for third character from left.
		/// </summary>
		public int width2;

		/// <summary>
		/// Scale for third character from left.
		/// </summary>
		public float zoom2;

		/// <summary>
		/// X position for fourth character from left.
		/// </summary>
		public int x3;

		/// <summary>
		/// Width for fourth character from left.
		/// </summary>
		public int width3;

		/// <summary>
		/// Scale for fourth character from left.
		/// </summary>
		public float zoom3;

		/// <summary>
		/// X position for fifth character from left.
		/// </summary>
		public int x4;

		/// <summary>
		/// Width for fifth character from left.
		/// </summary>
		public int width4;

		/// <summary>
		/// Scale for fifth character from left.
		/// </summary>
		public float zoom4;

		/// <summary>
		/// X position for sixth character from left.
		/// </summary>
		public int x5;

		/// <summary>
		/// Width for sixth character from left.
		/// </summary>
		public int width5;

		/// <summary>
		/// Scale for sixth character from left.
		/// </summary>
		public float zoom5;

		/// <summary>
		/// X position for seventh character from left.
		/// </summary>
		public int x6;

		/// <summary>
		/// Width for seventh character from left.
		/// </summary>
		public int width6;

		/// <summary>
		/// Scale for seventh character from left.
		/// </summary>
		public float zoom6;

		/// <summary>
		/// X position for eighth character from left.
		/// </summary>
		public int x7;

		/// <summary>
		/// Width for eighth character from left.
		/// </summary>
		public int width7;

		/// <summary>
		/// Scale for eighth character from left.
		/// </summary>
		public float zoom7;

		/// <summary>
		/// X position for ninth character from left.
		/// </summary>
		public int x8;

		/// <summary>
		/// Width for ninth character from left.
		/// </summary>
		public int width8;

		/// <summary>
		/// Scale for ninth character from left.
		/// </summary>
		public float zoom8;

		#endregion

		/// <summary>
		/// Fight offsets from left to right.
		/// </summary>
		public List<int> Offsets;

		/// <summary>
		/// Fight offsets from right to left.
		/// </summary>
		public List<int> OffsetsNegative;

		/// <summary>
		/// Widths of fight positions from left to right.
		/// </summary>
		public List<int> Widths;

		/// <summary>
		/// Widths of fight positions from right to left.
		/// </summary>
		public List<int> WidthsNegative;

		/// <summary>
		/// Zooms of fight positions from left to right.
		/// </summary>
		public List<float> Zooms;

		/// <summary>
		/// Zooms of fight positions from right to left.
		/// </summary>
		public List<float> ZoomsNegative;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public FightsOffsetDefData() { }

		/// <summary>
		/// Gets string identifier.
		/// </summary>
		public string Id => id.ToString();

		/// <summary>
		/// Returns definition id from database.
		/// </summary>
		public int DefId => id;

		/// <summary>
		/// Parses the definition.
		/// </summary>
		public void Parse()
		{
			// Offsets, Widths and Zooms stay null until Parse runs. Index i holds xi, widthi or
			// zoomi, from 0 for the first character on the left to 8 for the ninth. All nine
			// entries are always filled, whatever the value of lines.
			Offsets = new List<int>
			{
				x0, x1, x2, x3, x4, x5, x6, x7, x8
			};
			// The negative lists hold three right-side positions. Index 0 is x_1, the first from
			// the right, so OffsetsNegative[2] is x_3.
			OffsetsNegative = new List<int>
			{
				x_1, x_2, x_3
			};
			// Widths uses the same indexes as Offsets, so Offsets[i] and Widths[i] describe the
			// same position.
			Widths = new List<int>
			{
				width0, width1, width2, width3, width4, width5, width6, width7, width8
			};
			// WidthsNegative matches OffsetsNegative index for index, starting with width_1.
			WidthsNegative = new List<int>
			{
				width_1, width_2, width_3
			};
			// Zooms are float scales and follow the same left-to-right indexing.
			Zooms = new List<float>
			{
				zoom0, zoom1, zoom2, zoom3, zoom4, zoom5, zoom6, zoom7, zoom8
			};
			// Each Parse builds new lists from the current field values. A field changed after
			// Parse shows up only after another Parse, and lists taken earlier keep their old
			// values.
			ZoomsNegative = new List<float>
			{
				zoom_1, zoom_2, zoom_3
			};
		}
	}	
}
