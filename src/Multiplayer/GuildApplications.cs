/*
 * Holds the list of players applying to join the guild. Load rebuilds the list from backend
 * records, and RemoveApplication trims it one entry at a time. Each GuildApplicationData wraps a
 * PlayerDetailData built from the record's id, level, name, guild name and icon.
 */
using DalleMex.CatsApplication;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public class GuildApplicationData
    {
        public PlayerDetailData Player;
    }

    public class GuildApplicationsData
    {
        public List<GuildApplicationData> Applications;

        public GuildApplicationsData()
        {
            Applications = new List<GuildApplicationData>();
        }
    }

    public partial class GuildApplicationsModel : PixelModel<MultiplayerContext>
    {
        private readonly GuildApplicationsData _data;

        public GuildApplicationsModel()
        {
            _data = new GuildApplicationsData();
        }

        public void Load(List<GuildApplicationBackendData> list)
        {
            // Clearing first makes Load a full replacement, and no event is raised for loading.
            _data.Applications.Clear();

            foreach (GuildApplicationBackendData guild in list)
            {
                GuildApplicationData data = new GuildApplicationData();
                data.Player = new PlayerDetailData()
                {
                    Id = guild.id,
                    Level = guild.level,
                    Name = guild.name,
                    GuildName = guild.guild_name,
                    PlayerIcon = guild.icon_id
                };
                _data.Applications.Add(data);
            }
        }

        public List<GuildApplicationData> GetApplications()
        {
            return _data.Applications;
        }

        /// <summary>
        /// Finds the index of the first application with this player id, then removes at that
        /// index. For example, ids [5, 9, 9] with playerId 9 remove only the entry at index 1.
        /// </summary>
        public void RemoveApplication(int playerId)
        {
            int index = 0;
            int foundIndex = -1;
            foreach(var application in _data.Applications)
            {
                if (application.Player.Id == playerId)
                {
                    foundIndex = index;
                    break;
                }
                index++;
            }
            if (foundIndex != -1)
            {
                _data.Applications.RemoveAt(foundIndex);
                // Raised only when an entry was removed. An unknown id changes nothing and raises
                // no event.
                Context.EventAggregator.Trigger(typeof(ApplicationRemovedEvent));
            }
        }
    }
}
