namespace DalleMex.Game
{
	using System;
	using System.Collections.Generic;
	using CatsApplication;

	/// <summary>
	/// Fight positions definition data.
	/// </summary>
	[Serializable]
	public class FightPositionsDefData : DefData<FightPositionDefData>
	{
		#region DefData fields

		/// <summary>
		/// Fight positions definitions.
		/// </summary>
		public List<FightPositionDefData> FightPositions;

		#endregion

		/// <summary>
		/// Class constructor.
		/// </summary>
		public FightPositionsDefData() { }


		/// <inheritdoc cref="DefData{TDefItem}"/>
		public List<FightPositionDefData> Data
		{
			// Data and FightPositions share one field, so reading or writing either one uses the
			// same list.
			get => FightPositions;
			set => FightPositions = value;
		}
	}	
}
