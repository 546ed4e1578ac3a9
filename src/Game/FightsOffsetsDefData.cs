namespace DalleMex.Game
{
	using System;
	using System.Collections.Generic;
	using CatsApplication;

	/// <summary>
	/// Fight offsets definition data.
	/// </summary>
	[Serializable]
	public class FightsOffsetsDefData : DefData<FightsOffsetDefData>
	{
		#region DefData fields

		/// <summary>
		/// Fight offset definitions.
		/// </summary>
		public List<FightsOffsetDefData> FightsOffsets;

		#endregion

		/// <summary>
		/// Class constructor.
		/// </summary>
		public FightsOffsetsDefData() { }


		/// <inheritdoc cref="DefData{TDefItem}"/>
		public List<FightsOffsetDefData> Data
		{
			// Data and FightsOffsets share one field, so reading or writing either one uses the
			// same list.
			get => FightsOffsets;
			set => FightsOffsets = value;
		}
	}	
}
