/*
 * Popup that shows one of two child panels at a time: recommended friends or friend requests. Each
 * activation resets it to the recommended panel and hides the currency bar. After that, the two
 * click handlers swap which panel is visible.
 */
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class AddFriendBehaviour : PopupBehaviour<PopupProperties>
    {
        public FriendRequestsBehaviour FriendRequestsBehaviour;
        public RecommendedFriendsBehaviour RecommendedFriendsBehaviour;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            // The id is assigned after the base setup so the popup is registered under AddFriend
            // once the game context exists.
            PopupId = Popup.AddFriend;
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);

            RecommendedFriendsBehaviour.Show();
            FriendRequestsBehaviour.Hide();

            ShowNoCurrencies();
        }

        public void OnRecommendedClicked()
        {
            RecommendedFriendsBehaviour.Show();
            FriendRequestsBehaviour.Hide();
        }

        public void OnRequestsClicked()
        {
            RecommendedFriendsBehaviour.Hide();
            FriendRequestsBehaviour.Show();
        }
    }
}
