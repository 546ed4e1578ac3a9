/*
 * Holds the guild invitations the player has received, each reduced to the inviting guild's basic
 * GuildData. Load replaces the list from backend records. RemoveInvitation drops one by guild id
 * and triggers InvitationRemovedEvent only when something was removed.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    /// Stored data structure
    public class GuildInvitationData
    {
        public GuildData Guild;
    }

    public class GuildInvitationsData
    {
        public List<GuildInvitationData> Invitations;

        public GuildInvitationsData()
        {
            Invitations = new List<GuildInvitationData>();
        }
    }

    /// Model
    public partial class GuildInvitationsModel : PixelModel<MultiplayerContext>
    {
        private readonly GuildInvitationsData _data;

        public GuildInvitationsModel()
        {
            _data = new GuildInvitationsData();
        }

        /// <summary>
        /// Clears and then refills the list. Each entry copies the inviting guild's id, name,
        /// description, level and members count into a new GuildData. Empty input leaves no
        /// invitations.
        /// </summary>
        public void Load(List<GuildInvitationBackendData> list)
        {
            _data.Invitations.Clear();
            foreach (var data in list)
            {
                _data.Invitations.Add(
                    new GuildInvitationData
                    {
                        Guild = new GuildData
                        {
                            Id = data.guild.id,
                            Name = data.guild.name,
                            Description = data.guild.description,
                            Level = data.guild.level,
                            MembersCount = data.guild.members_count
                        }
                    });
            }
        }

        public List<GuildInvitationData> GetInvitations()
        {
            return _data.Invitations;
        }

        /// <summary>
        /// Removes the first invitation whose guild id matches, after the loop so the list is not
        /// changed during foreach. The event fires only on an actual removal; an unknown id does
        /// nothing.
        /// </summary>
        public void RemoveInvitation(int guildId)
        {
            int i = 0;
            int index = -1;
            foreach (var data in _data.Invitations)
            {
                if (data.Guild.Id == guildId)
                {
                    index = i;
                    break;
                }

                i++;
            }

            if (index != -1)
            {
                _data.Invitations.RemoveAt(index);
                Context.EventAggregator.Trigger(typeof(InvitationRemovedEvent));
            }
        }
    }
}
