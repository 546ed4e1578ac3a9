/*
 * Connects the friend-list flag to saving: the model registers FriendsEnvelope and a
 * FriendsSessionModel with the game context under "friend_list" and adds no behavior of its own.
 * The envelope carries a FriendsSessionData for persistence.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Game;

namespace DalleMex.Game
{
    public class FriendsModel : GameModel, IFriendsModel
    {
        private readonly FriendsSessionModel _friendsSessionModel;
        
        public FriendsModel(GameContext gameContext) : base(gameContext)
        {
            _progressModelEnvelope = new FriendsEnvelope();
            gameContext.RegisterEnvelope(FriendsEnvelope.Id, typeof(FriendsEnvelope));

            _friendsSessionModel = new FriendsSessionModel();
            gameContext.RegisterSessionModel(FriendsEnvelope.Id, _friendsSessionModel);
        }
    }

    [Serializable]
    public class FriendsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "friend_list";

        public override string Key {
            get { return Id; }
        }

        public FriendsSessionData Data;

        public FriendsEnvelope()
        {
            Data = new FriendsSessionData();
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // Uses as, so data of another type leaves Data null.
            Data = sessionData as FriendsSessionData;
        }
    }

}
