namespace DalleMex.Game
{
    using System;
    using System.Collections.Generic;
    using CatsApplication;

    /// <summary>
    /// Campaign section gameplay session data class.
    /// </summary>
    [Serializable]
    public class CampaignSessionData : ISessionData
    {
        /// <summary>
        /// Stage on which player is when exited game.
        /// </summary>
        public int Stage;

        /// <summary>
        /// Max stage where player was.
        /// </summary>
        public int MaxStage;

        /// <summary>
        /// Maximal reached stage this reset.
        /// </summary>
        public int MaxStagePerReset;

        /// <summary>
        /// Squad formation and heroes.
        /// </summary>
        public List<SquadSlotData> Squad;

        /// <summary>
        /// Campaign rewards pool prepared for the stage.
        /// </summary>
        public List<Reward> RewardsPool;

        /// <summary>
        /// Campaign loot.
        /// </summary>
        public List<Reward> Loot;

        /// <summary>
        /// Previous campaign rewards.
        /// </summary>
        public List<Reward> PrevRewards;

        /// <summary>
        /// Last campaign reset time.
        /// </summary>
        public DateTime? LastResetAt;

        /// <summary>
        /// The date and time that the campaign loot started filling up.
        /// </summary>
        public DateTime? FillStartedAt;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public CampaignSessionData()
        {
            // Every list starts empty rather than null, so a new session can be iterated and added
            // to right away.
            CreateSquad();
            Loot = new List<Reward>();
            PrevRewards = new List<Reward>();
            RewardsPool = new List<Reward>();
        }

        /// <inheritdoc />
        public string Key => "campaign";

	    /// <summary>
	    /// Creates a new empty squad list.
	    /// </summary>
		public void CreateSquad()
	    {
		    // Replaces the list instead of clearing it. Code that still holds the old list keeps
		    // its contents and no longer sees the session's squad.
		    Squad = new List<SquadSlotData>();
	    }
	}    
}
