/*
 * Publishes a guild donation record built locally with level 1 and 600 gold, with no network call.
 * SendGetRequest invokes ResponseCallback directly with null arguments, so the event fires
 * synchronously before SendGetRequest returns and subscribers must already be registered.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class GuildDonationGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            ResponseCallback(null, null);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            GuildDonationBackendData donation = new GuildDonationBackendData();
            donation.level = 1;
            donation.gold = 600;

            _eventAggregator.Trigger(new GuildDonationObtainedEvent {
                Donation = donation
            });
        }

        public struct GuildDonationObtainedEvent : IEvent
        {
            public GuildDonationBackendData Donation;
        }
    }
}
