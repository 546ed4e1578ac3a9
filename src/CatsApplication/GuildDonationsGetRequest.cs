/*
 * Requests the guild donation ranking and publishes it as a GuildDonationsObtainedEvent. The GET
 * goes to the donations endpoint with ResponseCallback as handler, and the callback builds its
 * list locally. It holds one entry: player id 1 at level 10 with a fixed name, 1,000,000 gold and
 * order 1. Fields left unset, such as power and guild_name, keep their defaults.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class GuildDonationsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/guild/donations", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            List<GuildDonationRankingBackendData> data = new List<GuildDonationRankingBackendData>();
            GuildDonationRankingBackendData donation = new GuildDonationRankingBackendData();
            // player must be created before its fields are set, otherwise the following
            // assignments throw a NullReferenceException.
            donation.player = new PlayerDetailBackendData();
            donation.player.id = 1;
            donation.player.level = 10;
            donation.player.name = "TestPlayer";

            donation.gold = 1000000;
            donation.order = 1;

            data.Add(donation);

            _eventAggregator.Trigger(new GuildDonationsObtainedEvent {
                Donations = data
            });
        }

        public struct GuildDonationsObtainedEvent : IEvent
        {
            public List<GuildDonationRankingBackendData> Donations;
        }
    }
}
