/*
 * Sends a guild search and publishes the results as a GuildSearchObtainedEvent. SendGetRequest
 * sends a GET to the search endpoint with no query and ignores its id. ResponseCallback builds its
 * list locally: one guild with id 1, level 1, zero members, a fixed name and description, and
 * emblem ids of 1.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class GuildsSearchGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/guild/search", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            List<GuildBackendData> data = new List<GuildBackendData>();
            data.Add(new GuildBackendData{
                id = 1,
                name = "Uplne prva guilda",
                description = "No co uz?",
                level = 1,
                members_count = 0,
                emblem = new GuildBackendEmblemData{
                    background_id = 1,
                    border_id = 1,
                    symbol_id = 1
                }
            });

            _eventAggregator.Trigger(new GuildSearchObtainedEvent {
                Guilds = data
            });
        }

        public struct GuildSearchObtainedEvent : IEvent
        {
            public List<GuildBackendData> Guilds;
        }
    }
}
