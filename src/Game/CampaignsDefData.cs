namespace DalleMex.Game
{
	using System;
	using System.Collections.Generic;
	using CatsApplication;

	/// <summary>
	/// Campaigns definition data.
	/// </summary>
	[Serializable]
	public class CampaignsDefData : DefData<CampaignDefData>
	{
		#region DefData fields

		/// <summary>
		/// Campaign entities.
		/// </summary>
		public List<CampaignDefData> Campaign;

		#endregion

		/// <summary>
		/// Class constructor.
		/// </summary>
		public CampaignsDefData() { }

		/// <inheritdoc cref="DefData{TDefItem}"/>
		public List<CampaignDefData> Data
		{
			// Data and Campaign share one field, so setting either one replaces the list the other
			// returns.
			get => Campaign;
			set => Campaign = value;
		}
	}	
}
