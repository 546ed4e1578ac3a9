/*
 * Friend search: the find button sends a friends-search GET request to the backend, allowing only
 * one request in flight. When the response event arrives, the flag is cleared and the players are
 * broadcast again as PlayersObtainedEvent on the local event aggregator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Multiplayer;
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    public class FindFriendBehaviour : Behaviour
    {
        public struct PlayersObtainedEvent : IEvent
        {
            public List<FriendSearchBackendData> Players;
        }

        public TMP_InputField InputField;

        private bool _waitingForBackendResponse;

        public void OnFindClicked()
        {
            // Clicks while a request is pending are ignored. The flag is cleared only when the
            // response event arrives, so without a response no further search is sent.
            if (!_waitingForBackendResponse)
            {
                _waitingForBackendResponse = true;
                // RegisterOnce is used so the handler runs for this single response; it is added
                // before sending so the reply is not missed.
                EventAggregatorMultiplayer.RegisterOnce<FriendsSearchGetRequest.FriendSearchObtainedEvent>(OnFriendSearchObtained, HandlerPriority.NORMAL);
                MultiplayerContext.BackendRequestsModel.SendGetRequest<FriendsSearchGetRequest>(0);
            }
        }

        private void OnFriendSearchObtained(FriendsSearchGetRequest.FriendSearchObtainedEvent evt)
        {
            _waitingForBackendResponse = false;
            EventAggregator.Trigger<PlayersObtainedEvent> (new PlayersObtainedEvent () { Players = evt.Players });
        }
    }
}
