/*
 * Publishes a guild list built locally as a GuildsObtainedEvent, with no network call. The list
 * holds one guild: id 1, level 10, six members, a fixed name and description, and emblem ids all
 * set to 1. SendGetRequest calls ResponseCallback directly with null arguments, so the event fires
 * synchronously before it returns. Handlers must therefore be subscribed before the call.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class GuildsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            ResponseCallback(null, null);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            List<GuildBackendData> data = new List<GuildBackendData>();
            GuildBackendData guild = new GuildBackendData();
            guild.id = 1;
            guild.level = 10;
            guild.name = "Guildicka";
            guild.members_count = 6;
            guild.description = "neboj sa";
            guild.emblem = new GuildBackendEmblemData();
            guild.emblem.background_id = 1;
            guild.emblem.border_id = 1;
            guild.emblem.symbol_id = 1;

            data.Add(guild);

            _eventAggregator.Trigger(new GuildsObtainedEvent {
                Guilds = data
            });
        }

        public struct GuildsObtainedEvent : IEvent
        {
            public List<GuildBackendData> Guilds;
        }
    }
}
