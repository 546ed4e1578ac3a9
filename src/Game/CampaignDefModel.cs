namespace DalleMex.Game
{
	using System.Collections.Generic;
	using CatsApplication;

	/// <summary>
	/// Campaign definition model.
	/// </summary>
	public class CampaignDefModel : DefModel<CampaignsDefData, CampaignDefData>
	{
		/// <summary>
		/// Campaigns squad definitions.
		/// </summary>
		private readonly List<SquadSlotDefinition> _squadDefinition;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public CampaignDefModel()
		{
			// The slot layout is fixed here in code, not read from the campaign table. Every entry
			// keeps Id equal to Position + 1, and entries are added in position order, so list
			// order is position order.
			_squadDefinition = new List<SquadSlotDefinition>();

			// Positions 0 and 2 are Disabled and have no UnlockLevel. Position 1 is the single
			// Leader slot and unlocks at level 6.
			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 1,
				Position = 0,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Disabled
			});

			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 2,
				Position = 1,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Leader,
				UnlockLevel = 6
			});

			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 3,
				Position = 2,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Disabled
			});

			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 4,
				Position = 3,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Basic,
				UnlockLevel = 4
			});

			// Position 4 is the only FriendHero slot and sets no UnlockLevel.
			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 5,
				Position = 4,
				SquadHeroType = SquadHeroType.FriendHero,
				SquadSlotType = SquadSlotType.Basic
			});

			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 6,
				Position = 5,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Basic,
				UnlockLevel = 5
			});

			// Basic hero slots unlock in this order: position 7 at level 1, 6 at 2, 8 at 3, 3 at 4
			// and 5 at 5.
			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 7,
				Position = 6,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Basic,
				UnlockLevel = 2
			});

			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 8,
				Position = 7,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Basic,
				UnlockLevel = 1
			});

			_squadDefinition.Add(new SquadSlotDefinition
			{
				Id = 9,
				Position = 8,
				SquadHeroType = SquadHeroType.Hero,
				SquadSlotType = SquadSlotType.Basic,
				UnlockLevel = 3
			});
		}

		/// <summary>
		/// Determines how many campaign stages there are.
		/// </summary>
		public int GetStageCount()
		{
			// Counts entries in the Campaign list, which is the same list exposed as Data.
			return _table.Campaign.Count;
		}

		/// <summary>
		/// Gets the squad definition.
		/// </summary>
		/// <returns>Squad slot definitions.</returns>
		public List<SquadSlotDefinition> GetSquadDefinition()
		{
			// Returns the internal list, not a copy, so a caller that edits it changes the
			// definitions seen by every later lookup.
			return _squadDefinition;
		}

	    /// <summary>
	    /// Gets the squad slots.
	    /// </summary>
	    /// <param name="squadSlotType">Type of the squad slot to get.</param>
	    /// <returns>Squad slots.</returns>
	    public List<SquadSlotDefinition> GetSquadSlots(SquadSlotType squadSlotType)
	    {
			// Builds a new list on each call. It keeps position order and is empty when no slot
			// has this type.
			List<SquadSlotDefinition> slots = new List<SquadSlotDefinition>();
		    foreach (SquadSlotDefinition slot in _squadDefinition)
		    {
			    if (slot.SquadSlotType == squadSlotType)
			    {
				    slots.Add(slot);
			    }
		    }

		    return slots;
		}

	    /// <summary>
	    /// Gets the squad slots.
	    /// </summary>
	    /// <param name="squadHeroType">Type of the squad hero to get.</param>
	    /// <returns>Squad slots.</returns>
	    public List<SquadSlotDefinition> GetSquadSlots(SquadHeroType squadHeroType)
	    {
		    // Same filtering as by slot type. For example, FriendHero yields only the slot at
		    // position 4.
		    List<SquadSlotDefinition> slots = new List<SquadSlotDefinition>();
		    foreach (SquadSlotDefinition slot in _squadDefinition)
		    {
			    if (slot.SquadHeroType == squadHeroType)
			    {
				    slots.Add(slot);
			    }
		    }

		    return slots;
	    }

		/// <summary>
		/// Returns definition for squad slot.
		/// </summary>
		/// <returns>Definition instance or default.</returns>
		public SquadSlotDefinition GetSquadSlotDefinition(int idDefinition)
		{
			foreach (SquadSlotDefinition squadSlotDefinition in _squadDefinition)
			{
				if (squadSlotDefinition.Id == idDefinition)
				{
					return squadSlotDefinition;
				}
			}
			// Reached for any Id outside 1 to 9, such as 0 or 10, so callers must check the result
			// before using it.
			return default(SquadSlotDefinition);
		}

	    /// <summary>
	    /// Method called on start.
	    /// </summary>
	    public void OnStart(GameContext gameContext)
	    {
		    // Forwards the start call to every campaign definition in table order.
		    foreach (CampaignDefData def in _table.Data)
		    {
			    def.OnStart(gameContext);
		    }
	    }
	}	
}
