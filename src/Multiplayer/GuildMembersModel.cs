/*
 * Holds the members of a guild as loaded from backend records. Load replaces the list, and
 * GetMember finds one member by player id. RemoveMember drops one and triggers MemberRemovedEvent
 * only when a member was actually removed.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    /// Stored data structure
    public class GuildMemberData
    {
        public PlayerDetailData Player;
        public GuildRole Role;
    }

    public class GuildMembersData
    {
        public List<GuildMemberData> Members;

        public GuildMembersData()
        {
            Members = new List<GuildMemberData>();
        }
    }

    /// Model
    public partial class GuildMembersModel : PixelModel<MultiplayerContext>
    {
        private readonly GuildMembersData _data;

        public GuildMembersModel()
        {
            _data = new GuildMembersData();
        }

        /// <summary>
        /// Rebuilds the list. Each member gets a new PlayerDetailData with only id, name and level
        /// copied from the backend player record. Empty input leaves no members.
        /// </summary>
        public void Load(List<GuildMemberBackendData> list)
        {
            _data.Members.Clear();
            foreach (var data in list)
            {
                var playerData = new PlayerDetailData
                {
                    Id = data.player.id,
                    Name = data.player.name,
                    Level = data.player.level
                };

                _data.Members.Add(
                    new GuildMemberData
                    {
                        Player = playerData
                    });
            }
        }

        public List<GuildMemberData> GetMembers()
        {
            return _data.Members;
        }

        /// <summary>
        /// Returns the first member with this player id, or null if none matches.
        /// </summary>
        public GuildMemberData GetMember(int memberId)
        {
            foreach (var memberData in _data.Members)
            {
                if (memberData.Player.Id == memberId)
                {
                    return memberData;
                }
            }

            return null;
        }

        /// <summary>
        /// The index is found first and the removal made after the loop, so the list is not changed
        /// while foreach enumerates it. The value -1 means no member matched, and then no event is
        /// triggered.
        /// </summary>
        public void RemoveMember(int playerId)
        {
            int i = 0;
            int index = -1;
            foreach (var data in _data.Members)
            {
                if (data.Player.Id == playerId)
                {
                    index = i;
                    break;
                }

                i++;
            }

            if(index != -1)
            {
                _data.Members.RemoveAt(index);
                Context.EventAggregator.Trigger(typeof(MemberRemovedEvent));
            }
        }
    }
}
