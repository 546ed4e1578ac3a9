/*
 * Backs a recycled scroll list of one conversation's mails. A show request stores the mails and
 * player name and sets the scroll's cell count, and a hide request clears them and empties the
 * scroll. As the scroll reuses cells, the LoopScrollModel calls back with a cell and an index, and
 * the matching mail and player name are pushed into that cell's ConversationMailBehaviour.
 * Subscriptions are added in RegisterEvents and removed in UnregisterEvents in matching pairs.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using System.Collections.Generic;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public partial class ConversationMailsBehaviour : Behaviour
    {
        #region Scene properties
        public LoopScrollRect LoopScroll;
        #endregion
        private List<MailData> _allData;
        private string _playerName;

        #region Public methods
        public void Show(List<MailData> mails, string playerName)
        {
            _allData = mails;
            _playerName = playerName;

            RefillCells();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// totalCount is set from the list's count before RefillCells, so the scroll is sized to
        /// the mails it will ask for by index.
        /// </summary>
        private void RefillCells()
        {
            LoopScroll.totalCount = _allData.Count;
            LoopScroll.RefillCells();
        }
        #endregion

        #region Protected methods

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnShowRequestedEvent>(OnShowRequested, HandlerPriority.DEFAULT, false);
            EventAggregator.Register<OnHideRequestedEvent>(OnHideRequested, HandlerPriority.DEFAULT, false);
            LoopScrollModel loopScrollModel = GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnShowRequestedEvent>(OnShowRequested);
            EventAggregator.Unregister<OnHideRequestedEvent>(OnHideRequested);
            LoopScrollModel loopScrollModel = GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        private void OnHideRequested(OnHideRequestedEvent evt)
        {
            _allData = null;
            _playerName = string.Empty;
            LoopScroll.totalCount = 0;
            LoopScroll.RefreshCells();
        }

        private void OnShowRequested(OnShowRequestedEvent evt)
        {
            Show(evt.Mails, evt.PlayerName);
        }

        /// <summary>
        /// Each cell must carry a ConversationMailBehaviour. The index selects from _allData, which
        /// must still hold the list set by Show, because after a hide request it is null.
        /// </summary>
        private void OnUpdateCellEvent(UnityEngine.Transform cell, int index)
        {
            ConversationMailBehaviour mailBehaviour = cell.GetComponent<ConversationMailBehaviour>();
            mailBehaviour.SetMailData(_allData[index], _playerName);
        }

        #endregion

        #region Events
        public struct OnHideRequestedEvent : IEvent
        {
        }

        public struct OnShowRequestedEvent : IEvent
        {
            public List<MailData> Mails;
            public string PlayerName;
        }
        #endregion
    }
}
