/*
 * Tracks the guild's donation level, the gold collected toward the next level, and a ranking list
 * of player donations. Load sets the level and gold from the backend, and LoadDonations rebuilds
 * the ranking. AddDonation adds gold locally, then promotes the level as long as the stored gold
 * covers the next level's definition. Gold beyond a level's cost carries over.
 */
using DalleMex.CatsApplication;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public class GuildDonationLevelData
    {
        public int DonationLevel;
        public long GoldAmount;
    }

    public class GuildDonationData
    {
        public PlayerDetailData Player;
        public long DonationAmount;
        public int Order;
    }

    public class GuildDonationsData
    {
        public List<GuildDonationData> Donations;

        public GuildDonationsData()
        {
            Donations = new List<GuildDonationData>();
        }
    }

    public class GuildDonationModel : PixelModel<MultiplayerContext>
    {
        private readonly GuildDonationLevelData _dataLevel;
        private readonly GuildDonationsData _data;

        public GuildDonationModel()
        {
            _dataLevel = new GuildDonationLevelData();
            _data = new GuildDonationsData();
        }

        public void Load(GuildDonationBackendData data)
        {
            _dataLevel.DonationLevel = data.level;
            _dataLevel.GoldAmount = data.gold;
        }

        public void LoadDonations(List<GuildDonationRankingBackendData> data)
        {
            // Clearing first makes LoadDonations a full replacement of the ranking.
            _data.Donations.Clear();
            foreach (var donation in data)
            {
                GuildDonationData donationData = new GuildDonationData();
                donationData.Player = new PlayerDetailData()
                {
                    Id = donation.player.id,
                    Level = donation.player.level,
                    Name = donation.player.name,
                    GuildName = donation.player.guild_name,
                    PlayerIcon = donation.player.player_icon
                };
                // Order is copied as received. The list keeps backend order and is not sorted
                // here.
                donationData.DonationAmount = donation.gold;
                donationData.Order = donation.order;
                _data.Donations.Add(donationData);
            }
        }

        public GuildDonationLevelData GetDonationLevel()
        {
            return _dataLevel;
        }

        public void AddDonation(int playerId, long amount)
        {
            // Only the shared gold total changes; the ranking list stays as it is.
            _dataLevel.GoldAmount += amount;
            
            TryLevelUp();
        }

        /// <summary>
        /// Repeats while a definition exists for the next level and the gold reaches its cost,
        /// subtracting that cost each time. Example: at level 2 with 250 gold, where level 3 costs
        /// 100 and level 4 costs 200, this reaches level 3 with 150 left, then stops because 150
        /// &lt; 200. A null definition ends the loop, so the level stops at the highest defined
        /// one.
        /// </summary>
        private void TryLevelUp()
        {
            while(true)
            {
                Game.GuildDonationDefData def = Context.GameContext.DefinitionsModel.GuildDonationDefModel.GetDefinition(_dataLevel.DonationLevel + 1, true, true);
                if (def != null && _dataLevel.GoldAmount >= def.gold)
                {
                    _dataLevel.GoldAmount -= def.gold;
                    _dataLevel.DonationLevel += 1;
                }
                else
                {
                    break;
                }
            }
        }

        public List<GuildDonationData> GetDonations()
        {
            return _data.Donations;
        }
    }
}
