/*
 * Drives the mail screens of a rich offline run: the app mails tab, the conversations tab and the
 * write-mail popup. Each is fed by loading backend-shaped records into the multiplayer context's
 * models. The tests check that claiming all grants currency, that deleting a conversation turns
 * off the tab's notification icon, and that a reply sent after a dropped new mail lands in the
 * chosen conversation. Every test ends by requiring that no exception was logged.
 */
using System.Collections.Generic;
using System.IO;
using DalleMex.Game;
using DalleMex.Multiplayer;
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class MailTabsTests
    {
        [Fact]
        public void ClaimAllGrantsTheRewardsTheTabShows()
        {
            using (var run = OfflineGameRun.Rich())
            {
                AppMailsTabBehaviour tab = run.Tab<AppMailsTabBehaviour>();
                tab.Show();
                // The tab lists the model's mails: the welcome mail of the AppMails sheet arrives.
                run.Presentation.MultiplayerContext.AppMails.Load(new List<AppMailBackendData> { new AppMailBackendData { id = 1, def_id = 1 } });
                // The balance is read just before the claim, so the assertion measures a gain of
                // exactly 50 whatever the start's balance is.
                long gems = run.Currency(GameCurrency.Gem);

                tab.OnClaimAll();

                Assert.Equal(gems + 50, run.Currency(GameCurrency.Gem));
                Assert.True(run.Presentation.MultiplayerContext.AppMails.GetMails()[0].Claimed);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void ADeletedConversationRedrawsTheConversationsTab()
        {
            using (var run = OfflineGameRun.Rich())
            {
                ConversationsTabBehaviour tab = run.Tab<ConversationsTabBehaviour>();
                Conversations conversations = run.Presentation.MultiplayerContext.Conversations;
                // has_unread_mails true is what the notification icon reflects once the tab
                // activates; the test asserts the icon is on before deleting.
                conversations.Load(new List<ConversationBackendData> { new ConversationBackendData { id = 1, name = "Tom", has_unread_mails = true } });
                tab.OnActivateParent();
                Assert.True(tab.NotificationIcon.gameObject.activeSelf);

                // The test calls no redraw, so the icon must turn off from the delete alone.
                conversations.DeleteConversation(1);

                Assert.False(tab.NotificationIcon.gameObject.activeSelf);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void AReplyAfterADroppedNewMailGoesToItsConversation()
        {
            using (var run = OfflineGameRun.Rich())
            {
                File.WriteAllText(Path.Combine(Resources.Root, "WriteMail.prefab"),
                    new JObject { ["name"] = "WriteMail", ["components"] = new JArray(typeof(WriteMailBehaviour).FullName) }.ToString());
                // The popup comes from a JSON prefab written into the resources root, in the same
                // way as the other presentation tests.
                WriteMailBehaviour popup = Object.Instantiate(Resources.Load<WriteMailBehaviour>("WriteMail"));
                Conversations conversations = run.Presentation.MultiplayerContext.Conversations;
                conversations.Load(new List<ConversationBackendData> { new ConversationBackendData { id = 1, name = "Tom" } });
                PopupModel popups = run.Presentation.PopupModel;

                // The first open is a new mail to a player who has no conversation (Id 7). It is
                // closed without sending, and run.Step waits each time until IsActive changes.
                popups.OpenPopup(Popup.WriteMail, new WriteMailBehaviour.OpenProperties { RecipientData = new PlayerDetailData { Id = 7, Name = "Ann" } });
                run.Step(() => popup.IsActive);
                popups.ClosePopup(Popup.WriteMail);
                run.Step(() => !popup.IsActive);
                // The reopen targets Tom's conversation, and sending must add "hello" to it
                // exactly once.
                popups.OpenPopup(Popup.WriteMail, new WriteMailBehaviour.OpenProperties { Conversation = conversations.GetConversations()[0] });
                run.Step(() => popup.IsActive);
                popup.BodyInputField.text = "hello";
                popup.OnSendClicked();
                // The popup is destroyed before the assertions, so it does not stay in the scene
                // if one of them fails.
                Object.DestroyImmediate(popup.gameObject);

                Assert.Equal(new[] { "hello" }, conversations.GetConversations()[0].Mails.ConvertAll(mail => mail.Body));
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
