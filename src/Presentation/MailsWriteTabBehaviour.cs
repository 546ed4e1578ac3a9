/*
 * Lists the players who can be written to. The list is fetched from the backend every time the tab
 * is shown, and clicking a player opens the write-mail popup addressed to them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Multiplayer;

namespace DalleMex.Presentation
{
    public class MailsWriteTabBehaviour : TabBehaviour
    {
        public LoopScrollRect LoopScroll = null!;
        /// <summary>
        /// Recipients as last read from the Recipients model; cell index i maps to _allData[i].
        /// </summary>
        private List<PlayerDetailData> _allData;
        
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _allData = new List<PlayerDetailData>();
            // Starts with an empty list so the scroll rect has zero cells until recipients arrive.
            RefillCells();
        }

        public override void Show()
        {
            base.Show();

            // Registered before the request is sent, so the reply always finds its handler.
            EventAggregatorMultiplayer.RegisterOnce<RecipientsGetRequest.RecipientsObtainedEvent>(OnRecipientsObtained);
            MultiplayerContext.BackendRequestsModel.SendGetRequest<RecipientsGetRequest>();
        }
        
        private void OnRecipientsObtained(RecipientsGetRequest.RecipientsObtainedEvent evt)
        {
            MultiplayerContext.Recipients.Load(evt.Recipients);
            // The list is re-read from the model after Load, then the cells are rebuilt from the
            // start.
            _allData = MultiplayerContext.Recipients.GetRecipients();
            
            RefillCells();
        }
    
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<RecipientBehaviour.OnRecipientClickedEvent>(OnRecipientClicked);
            LoopScrollModel loopScrollModel = this.GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<RecipientBehaviour.OnRecipientClickedEvent>(OnRecipientClicked);
            EventAggregatorGame.Unregister<RecipientsGetRequest.RecipientsObtainedEvent>(OnRecipientsObtained);
            LoopScrollModel loopScrollModel = this.GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }
        
        private void OnRecipientClicked(RecipientBehaviour.OnRecipientClickedEvent evt)
        {
            // Clicks are ignored unless both this tab and its parent are active.
            if (CanProcessEvents())
            {
                // Passing RecipientData puts the popup in new-conversation mode.
                Context.PopupModel.OpenPopup(Popup.WriteMail, new WriteMailBehaviour.OpenProperties{RecipientData = evt.RecipientData});
            }
        }

        private bool CanProcessEvents()
        {
            return _parent!.IsActive && IsActive;
        }

        protected override void Localize()
        {
        }

        private void RefillCells()
        {
            // totalCount is set from _allData.Count before the refill, so the cell indexes stay in
            // range.
            LoopScroll.totalCount = _allData.Count;
            LoopScroll.RefillCells();
        }

        private void OnUpdateCellEvent(Transform cell, int index)
        {
            RecipientBehaviour recipientBehaviour = cell.GetComponent<RecipientBehaviour>();
            recipientBehaviour.SetRecipientData(_allData[index]);
        }
    }
}
