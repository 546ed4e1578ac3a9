/*
 * Connects the friend-request flag to saving: the model registers FriendRequestsEnvelope and a
 * FriendRequestsSessionModel with the game context under "friend_requests" and adds no behavior of
 * its own. The envelope carries a FriendRequestsSessionData for persistence.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Game;

namespace DalleMex.Game
{
    public class FriendRequestModel : GameModel, IFriendRequestModel
    {
        private readonly FriendRequestsSessionModel _friendRequestsSessionModel;

        public FriendRequestModel(GameContext gameContext) : base(gameContext)
        {
            _progressModelEnvelope = new FriendRequestsEnvelope();
            gameContext.RegisterEnvelope(FriendRequestsEnvelope.Id, typeof(FriendRequestsEnvelope));

            _friendRequestsSessionModel = new FriendRequestsSessionModel();
            gameContext.RegisterSessionModel(FriendRequestsEnvelope.Id, _friendRequestsSessionModel);
        }
    }

    [Serializable]
    public class FriendRequestsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "friend_requests";

        public override string Key {
            get { return Id; }
        }

        public FriendRequestsSessionData Data;

        public FriendRequestsEnvelope()
        {
            Data = new FriendRequestsSessionData();
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        /// <summary>
        /// Uses as, so data of another type leaves Data null.
        /// </summary>
        public override void SetData(ISessionData sessionData)
        {
            Data = sessionData as FriendRequestsSessionData;
        }
    }
}
