/*
 * Publishes the player's own guild as a GuildObtainedEvent built locally. The guild has id 0,
 * level 0, no members, empty name and description, and emblem ids of 0. SendGetRequest calls
 * ResponseCallback directly, so the event fires before SendGetRequest returns.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class GuildGetMyRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            ResponseCallback(null, null);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            GuildBackendData guild = new GuildBackendData();
            guild.id = 0;
            guild.level = 0;
            guild.name = string.Empty;
            guild.members_count = 0;
            guild.description = string.Empty;
            // A new GuildBackendData leaves emblem null, so it is created here before its three
            // ids are assigned.
            guild.emblem = new GuildBackendEmblemData();
            guild.emblem.background_id = 0;
            guild.emblem.border_id = 0;
            guild.emblem.symbol_id = 0;

            _eventAggregator.Trigger(new GuildObtainedEvent {
                Guild = guild
            });
        }

        public struct GuildObtainedEvent : IEvent
        {
            public GuildBackendData Guild;
        }
    }
}
