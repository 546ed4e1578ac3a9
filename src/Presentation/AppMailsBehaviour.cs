/*
 * Backs a recycled scroll list of app mails that two aggregator events drive. A show request
 * stores the mail list and player name and sizes the scroll to the list's count, while a hide
 * request drops the data and empties the scroll. The LoopScrollModel on the same object raises a
 * per-cell callback, which is hooked up alongside the aggregator handlers. Registration and
 * unregistration mirror each other, so each subscription added is removed again.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using System.Collections.Generic;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public partial class AppMailsBehaviour : Behaviour
    {
        #region Scene properties
        public LoopScrollRect LoopScroll;
        #endregion
        private List<AppMailData> _allData;
        private string _playerName;

        #region Public methods
        public void Show(List<AppMailData> mails, string playerName)
        {
            _allData = mails;
            _playerName = playerName;

            RefillCells();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The scroll's totalCount is set before RefillCells so that it rebuilds that many cells. A
        /// null list throws on Count, so Show needs a non-null list.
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

        /// <summary>
        /// totalCount is zeroed before RefreshCells so the scroll shows no cells once the data
        /// reference is cleared.
        /// </summary>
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

        private void OnUpdateCellEvent(UnityEngine.Transform cell, int index)
        {
        }

        #endregion

        #region Events
        public struct OnHideRequestedEvent : IEvent
        {
        }

        public struct OnShowRequestedEvent : IEvent
        {
            public List<AppMailData> Mails;
            public string PlayerName;
        }
        #endregion
    }
}
