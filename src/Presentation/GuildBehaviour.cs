/*
 * Drives the guild screen by chaining two backend requests once the game context is ready: first
 * the player's guild, then that guild's donation state. The screen stays non-interactable until
 * the second reply has been handled. Most button handlers open their popup only when the stored
 * guild is not empty.
 */
namespace DalleMex.Presentation
{
    using Common;
    using Multiplayer;
    using UnityEngine;
    using DalleMex.CatsApplication;

    public class GuildBehaviour : LoopBehaviour<PopupProperties>
    {
        private GuildData _guild;
        /// <summary>
        /// Set when the first request goes out and cleared only in OnGuildDonationObtained, so if
        /// the donation reply never arrives the screen stays non-interactable.
        /// </summary>
        private bool _watingForBackend = false;
        
        public override bool IsInteractable
        {
            get { return base.IsInteractable && !_watingForBackend; }
        }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            CoreLoop = CoreLoop.Guild;
            _watingForBackend = true;
            
            // Registered before the request is sent; RegisterOnce means the handler runs for a
            // single reply.
            EventAggregatorMultiplayer.RegisterOnce<GuildGetMyRequest.GuildObtainedEvent>(OnGuildObtained, HandlerPriority.first);
            MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildGetMyRequest>();
        }
        
        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);
            
            ShowNoCurrencies();
        }

        private void OnGuildObtained(GuildGetMyRequest.GuildObtainedEvent evt)
        {
            // Copies the reply into the shared guild model, then reads the model back so _guild
            // holds the model's stored form.
            MultiplayerContext.MyGuildModel.UpdateGuild(evt.Guild.id, evt.Guild.name, evt.Guild.description, evt.Guild.level, evt.Guild.emblem.symbol_id, 
                evt.Guild.emblem.border_id, evt.Guild.emblem.background_id, 0, 0, 0, 0);
            _guild = MultiplayerContext.MyGuildModel.GetMyGuild();
            
            EventAggregatorMultiplayer.RegisterOnce<GuildDonationGetRequest.GuildDonationObtainedEvent>(OnGuildDonationObtained, HandlerPriority.first);
            // The donation request needs the guild id, so it can only be sent after the guild
            // reply has been handled.
            MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildDonationGetRequest>(_guild.Id);
        }
        
        private void OnGuildDonationObtained(GuildDonationGetRequest.GuildDonationObtainedEvent evt)
        {
            // Interaction is unlocked before the donation data is loaded into the model.
            _watingForBackend = false;
            MultiplayerContext.GuildDonationModel.Load(evt.Donation);
        }

        public void OnHeadquartersClicked()
        {
            PopupModel.OpenPopup<PopupProperties>(Popup.GuildHeadquarters);
        }
        
        public void OnDonationClicked()
        {
            // An empty guild means the first reply has not filled the model, so the click is
            // ignored.
            if (_guild.IsEmpty)
            {
                return;
            }
            
            PopupModel.OpenPopup<PopupProperties>(Popup.GuildDonation);
        }
        
        public void OnMarketClicked()
        {
            if (_guild.IsEmpty)
            {
                return;
            }
            
            PopupModel.OpenPopup<PopupProperties>(Popup.GuildMarket);
        }
        
        public void OnQuestsClicked()
        {
            if (_guild.IsEmpty)
            {
                return;
            }
            
            Context.PopupModel.OpenPopup<PopupProperties>(Popup.GuildQuests);
        }
        
        public void OnDungeonClicked()
        {
            if (_guild.IsEmpty)
            {
                return;
            }
        }
    }
}
