/*
 * Requests the player's guild invitations and publishes them as a GuildInvitationsObtainedEvent.
 * The GET goes to the invitations endpoint with ResponseCallback as handler, and the callback
 * builds its list locally. It holds one invitation: guild id 1, level 10, six members, and a fixed
 * name and description. sent_at keeps its default of 0.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class GuildInvitationsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/guild/invitations", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            List<GuildInvitationBackendData> data = new List<GuildInvitationBackendData>();
            GuildInvitationBackendData invitation = new GuildInvitationBackendData();
            invitation.guild = new GuildBackendData();
            invitation.guild.id = 1;
            invitation.guild.level = 10;
            invitation.guild.name = "Guildicka";
            invitation.guild.members_count = 6;
            invitation.guild.description = "neboj sa";

            data.Add(invitation);

            _eventAggregator.Trigger(new GuildInvitationsObtainedEvent {
                Invitations = data
            });
        }

        public struct GuildInvitationsObtainedEvent : IEvent
        {
            public List<GuildInvitationBackendData> Invitations;
        }
    }
}
