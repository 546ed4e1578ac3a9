/*
 * Holds the list of players that can receive a message, rebuilt from backend records by Load.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Multiplayer
{
    /// Model
    public class Recipients : PixelModel<MultiplayerContext>
    {
        private readonly List<PlayerDetailData> _recipientsData;

        public Recipients()
        {
            _recipientsData = new List<PlayerDetailData>();
        }

        /// <summary>
        /// Clears and then refills the list. Each entry takes id, name, icon and guild name, and
        /// Power takes the backend level value. GetRecipients returns this live list, not a copy.
        /// </summary>
        public void Load(List<RecipientBackendData> recipients)
        {
            _recipientsData.Clear();
            foreach (var recipient in recipients)
            {
                _recipientsData.Add(new PlayerDetailData
                {
                    Id = recipient.id,
                    Power = recipient.level,
                    Name = recipient.name,
                    PlayerIcon = recipient.icon_id,
                    GuildName = recipient.guild
                });
            }
        }

        public List<PlayerDetailData> GetRecipients()
        {
            return _recipientsData;
        }
    }
}
