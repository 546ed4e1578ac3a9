/*
 * Popup that lists the guild's quests in a recycling scroll view, with a quest counter, a reset
 * countdown and a paid refresh button. On activation it reads the donation level to get the quest
 * cap, fills GuildQuestsModel through OnGuildQuestsObtained and takes the model's quest list as
 * _allData. RefillCells hands _allData to the scroll view, which then calls OnUpdateCellEvent to
 * bind each cell to its GuildQuestData. GuildQuestsModel events for start, removal, cancel and
 * lock change each trigger a refill. Tick, throttled to about once a second, updates the visible
 * cells and the reset countdown.
 */
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Multiplayer;
using DalleMex.Common;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class GuildQuestsBehaviour : PopupBehaviour<PopupProperties>, ITickable
    {
        public LoopScrollRect ScrollView;
        public TextMeshProUGUI QuestsText;
        public TextMeshProUGUI QuestsAmountText;

        public TextMeshProUGUI QuestsResetText;
        public TextMeshProUGUI QuestsResetInText;

        public PriceButtonElement PriceButton;


        private List<GuildQuestData> _allData;
        private bool _waitingForBackendResponse = false;
        GuildData _guild;
        Price _refreshPrice;

        /// <summary>
        /// Real time since startup at the last throttled Tick; it starts at 0.
        /// </summary>
        double _lastUpdate;
        int _maxQuests;

        DateTime _resetAt;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.GuildQuests;
            // The refresh price comes from the guild definition row with id 1 and is paid in the
            // currency with Id 2. It is built once here and reused by OnRefreshClicked and
            // ShowCurrenciesFromPrice.
            var guildRow = GameContext.DefinitionsModel.GuildDefModel.GetDefinition(1);
            _refreshPrice = new Price()
            {
                Type = PriceType.Currencies,
                Id = 2,
                Amount = guildRow.refresh_quests_price
            };
            PriceButton.DrawPrice(_refreshPrice);
        }


        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorMultiplayer.Register<GuildQuestsModel.QuestStartedEvent>(OnQuestStarted);
            EventAggregatorMultiplayer.Register<GuildQuestsModel.QuestRemovedEvent>(OnQuestRemoved);
            EventAggregatorMultiplayer.Register<GuildQuestsModel.QuestCanceledEvent>(OnQuestCanceled);
            EventAggregatorMultiplayer.Register<GuildQuestsModel.QuestLockChangedEvent>(OnQuestLockChanged);
            LoopScrollModel model = base.GetComponent<LoopScrollModel>();
            // The LoopScrollModel on this object raises UpdateCellEvent for each cell it fills;
            // the handler is detached again in UnregisterEvents.
            model.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorMultiplayer.Unregister<GuildQuestsModel.QuestStartedEvent>(OnQuestStarted);
            EventAggregatorMultiplayer.Unregister<GuildQuestsModel.QuestRemovedEvent>(OnQuestRemoved);
            EventAggregatorMultiplayer.Unregister<GuildQuestsModel.QuestCanceledEvent>(OnQuestCanceled);
            EventAggregatorMultiplayer.Unregister<GuildQuestsModel.QuestLockChangedEvent>(OnQuestLockChanged);
            LoopScrollModel model = base.GetComponent<LoopScrollModel>();
            model.UpdateCellEvent -= OnUpdateCellEvent;
        }

        protected override void Localize()
        {
            base.Localize();

            QuestsText.text = "Quests";
            QuestsResetText.text = "Quest Reset in";
            PriceButton.SetText("Refresh");
        }

        #region Containers
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            var behaviour = cell.GetComponent<GuildQuestBehaviour>();
            // index is the cell's position in _allData, so _allData must hold at least totalCount
            // items whenever cells are refilled.
            behaviour.SetData(_allData[index]);
        }

        private void RefillCells()
        {
            // totalCount is set before RefillCells so the scroll view has one row per quest; the
            // counter then shows, for example, 3/5 for three quests and a cap of 5.
            ScrollView.totalCount = _allData.Count;
            ScrollView.RefillCells();
            QuestsAmountText.text = _allData.Count+"/"+_maxQuests;
        }

        public void Tick()
        {

            // Example: with _lastUpdate at 10.0, a call at 10.7 does nothing, and a call at 11.2
            // runs and stores 11.2.
            if (Time.realtimeSinceStartup - _lastUpdate > 1f)
            {
                _lastUpdate = Time.realtimeSinceStartup;
                
                // Only the cells currently under the content transform are ticked.
                for (int i = 0; i < ScrollView.content.childCount; ++i)
                {
                    var contentTransform = ScrollView.content.GetChild(i);
                    var behaviour = contentTransform.GetComponent<GuildQuestBehaviour>();
                    behaviour.Tick();
                }

                if (Context.BackendTime.GetTime() < _resetAt)
                {
                    // The reset time is passed first, so the result is the seconds left until the
                    // reset; once backend time reaches it, the countdown is hidden.
                    double timeSpan = TimeUtils.SecondsElapsed(_resetAt, Context.BackendTime.GetTime());
                    QuestsResetInText.text = TimeUtils.FormatRemainingTime((int)timeSpan, true);
                    QuestsResetInText.gameObject.SetActive(true);
                }
                else
                {
                    QuestsResetInText.gameObject.SetActive(false);
                }
            }
        }

        #endregion




        #region PopupStuff

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);
            Context.AddTickableBehaviour(this);
            _allData = new List<GuildQuestData>();
            _guild = Context.MultiplayerContext.MyGuildModel.GetMyGuild();
            var donation = Context.MultiplayerContext.GuildDonationModel.GetDonationLevel();
            var guildDonation = Context.GameContext.DefinitionsModel.GuildDonationDefModel.GetDefinition(donation.DonationLevel);
            // The quest cap comes from the donation definition that matches the guild's current
            // donation level.
            _maxQuests = guildDonation.quests_amount;
            QuestsAmountText.text = String.Empty;
            // The handler is called directly with a new event so the list is filled on every
            // opening.
            OnGuildQuestsObtained(new GuildQuestsGetRequest.GuildQuestsObtainedEvent());
            ShowCurrenciesFromPrice(_refreshPrice);
        }

        protected override void OnDeactivateStarted()
        {            
            base.OnDeactivateStarted();            
            PresentationContext.RemoveTickableBehaviour(this);
        }

        #endregion


        #region EventHandlers
        
        private void OnGuildQuestsObtained(GuildQuestsGetRequest.GuildQuestsObtainedEvent evt)
        {
            var guildQuests = new List<GuildQuestBackendData>();
            _resetAt = evt.ResetAt;
            _resetAt = DateTime.UtcNow.AddSeconds(3600);
            guildQuests.Add(new GuildQuestBackendData() { QuestId = 1, DonationLevel = 1, StartedAt = null, Squad = new List<QuestSquadSlot>() });
            guildQuests.Add(new GuildQuestBackendData() { QuestId = 2, DonationLevel = 1, StartedAt = DateTime.UtcNow.AddSeconds(-4960), Squad = new List<QuestSquadSlot>() });
            guildQuests.Add(new GuildQuestBackendData() { QuestId = 3, DonationLevel = 1, StartedAt = DateTime.UtcNow.AddSeconds(-7300), Squad = new List<QuestSquadSlot>() });
            MultiplayerContext.GuildQuestsModel.Load(guildQuests);
            // _allData is read back from the model after Load. The event handlers below refill
            // from _allData as it stands and do not re-read the model.
            _allData = MultiplayerContext.GuildQuestsModel.GetQuests();
            RefillCells();
            Tick();
        }

        private void OnQuestRemoved(GuildQuestsModel.QuestRemovedEvent evt)
        {
            RefillCells();
        }

        private void OnQuestCanceled(GuildQuestsModel.QuestCanceledEvent evt)
        {
            RefillCells();
        }

        private void OnQuestLockChanged(GuildQuestsModel.QuestLockChangedEvent evt)
        {
            RefillCells();
        }

        private void OnQuestStarted(GuildQuestsModel.QuestStartedEvent evt)
        {
            RefillCells();
        }
        #endregion

        public void OnRefreshClicked()
        {
            if (GameContext.PriceModelReadOnly.CheckAmount(_refreshPrice))
            {
                // Affordability is checked locally before the refresh command is queued for this
                // guild; otherwise the button shows a red message and nothing is sent.
                AddCommand(new GuildRefreshQuestsCommandInputData() { GuildId = _guild.Id });
            }
            else
            {
                PriceButton.ShowNegativeResponse(Color.red, "Not enough resources...");
            }
        }
    }
}
