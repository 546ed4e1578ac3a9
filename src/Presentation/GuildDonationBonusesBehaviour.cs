/*
 * Shows six guild donation bonus values in fixed slots: quest count, quest reward multiplier,
 * market amount, and dungeon, raid and war tickets. Each setter writes one slot's text and colours
 * it green when increased is true and grey otherwise.
 */
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class GuildDonationBonusBehaviour : Behaviour
	{
		public TextMeshProUGUI BonusText;
		public TextMeshProUGUI ValueText;
	}

	public class GuildDonationBonusesBehaviour : Behaviour
	{
		/// <summary>
		/// Must hold at least six entries, ordered to match the setters' indices 0 to 5.
		/// </summary>
		public GuildDonationBonusBehaviour[] Bonuses;

		public void DrawBonuses()
		{
		}

		public void SetQuestsAmount(int value, bool increased = false)
		{
			Bonuses[0].ValueText.text	= value.ToString();
			// Because increased defaults to false, calls without it, as for the current-level
			// column, always show grey.
			Bonuses[0].ValueText.color	= increased == true ? Color.green : Color.grey;
		}

		public void SetQuestRewards(float value, bool increased = false)
		{
			// Shown as a percentage, e.g. a coefficient of 0.25 becomes 25%.
			Bonuses[1].ValueText.text	= (value * 100).ToString() + "%";
			Bonuses[1].ValueText.color	= increased == true ? Color.green : Color.grey;
		}

		public void MarketAmount(int value, bool increased = false)
		{
			Bonuses[2].ValueText.text	= value.ToString();
			Bonuses[2].ValueText.color	= increased == true ? Color.green : Color.grey;
		}

		public void DungeonTickets(int value, bool increased = false)
		{
			Bonuses[3].ValueText.text	= value.ToString();
			Bonuses[3].ValueText.color	= increased == true ? Color.green : Color.grey;
		}

		public void RaidTickets(int value, bool increased = false)
		{
			Bonuses[4].ValueText.text	= value.ToString();
			Bonuses[4].ValueText.color	= increased == true ? Color.green : Color.grey;
		}

		public void WarTickets(int value, bool increased = false)
		{
			Bonuses[5].ValueText.text	= value.ToString();
			Bonuses[5].ValueText.color	= increased == true ? Color.green : Color.grey;
		}
	}
}
