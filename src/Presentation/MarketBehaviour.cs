/*
 * Lists one market's offers in a recycled scroll view and manages its refresh button. A subclass
 * picks the market through SetMarketId after context setup, which loads the definition and the
 * refresh price. While the view is open, Tick updates the free-refresh countdown about once a
 * second and swaps between the paid and free refresh buttons. Market-changed events and refresh
 * clicks rebuild the list, and scroll cells are filled on demand from the panel data.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using Utils;

namespace DalleMex.Presentation
{
    public class MarketBehaviour : LoopBehaviour<PopupProperties>, ITickable
    {
        public TextMeshProUGUI NextFreeRefreshTime;
        public PriceButtonElement RefreshForGemsButton;
        public TextButtonElement RefreshButton;
        public LoopScrollModel ScrollModel;
        public LoopScrollRect ScrollView;
        /// <summary>
        /// Holds the filtered offer list and drives the scroll view, with at most 15 offers per
        /// page.
        /// </summary>
        private ScrollPanel<MarketRewardData> _scrollPanel;

        private IMarketsModel _marketsModel;
        /// <summary>
        /// Set when a free refresh becomes available and cleared by OnRefreshUsed, so each button
        /// swap in UpdateRefreshTime happens once per transition.
        /// </summary>
        private bool _isFreeRefreshReady;
        private float _lastUpdate;
        private Market _marketId;
        protected Price _refreshPrice;
        private MarketDefData _marketDefinition;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            // Defaults to no core loop; subclasses that reassign CoreLoop after calling this
            // method become loop-driven.
            CoreLoop = CoreLoop.None;
            _marketsModel = GameContext.MarketsModelReadOnly;

            _scrollPanel = new ScrollPanel<MarketRewardData>(false, false);
            _scrollPanel.ScrollView = ScrollView;
            _scrollPanel.MaxOnPage = 15;
        }

        protected void SetMarketId(Market marketId)
        {
            _marketId = marketId;
            _marketDefinition = GameContext.DefinitionsModel.MarketsDefModel.GetDefinition(_marketId.ToString());
            _refreshPrice = _marketsModel.GetRefreshPrice(_marketId.ToString());
            RefreshForGemsButton.DrawPrice(_refreshPrice);
            NextFreeRefreshTime.text = string.Empty;

            // Starts in the paid-refresh state; the next tick switches to the free button if a
            // free refresh is already available.
            OnRefreshUsed();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<MarketsModel.OnMarketChangedEvent>(OnMarketChanged);

            if (ScrollModel != null)
            {
                ScrollModel.UpdateCellEvent += OnUpdateCellEvent;
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<MarketsModel.OnMarketChangedEvent>(OnMarketChanged);

            if (ScrollModel != null)
            {
                ScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
            }
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);

            // The creation command is issued before the list is read below.
            if (GameContext.MarketsModelReadOnly.NeedCreate(_marketId.ToString()))
            {
                AddCommand(new CreateMarketInput() {MarketDefId = _marketDefinition.def_id});
            }

            PresentationContext.AddTickableBehaviour(this);
            RefreshItems(true);

            _scrollPanel.OnActivateParent();
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();

            _scrollPanel.OnActivateParentCompleted();
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();

            PresentationContext.RemoveTickableBehaviour(this);

            EventAggregator.Trigger(typeof(CityNotificationsBehaviour.HideRefreshMarketNotificationEvent));
        }

        protected override void OnDeactivateCompleted()
        {
            base.OnDeactivateCompleted();

            if (_scrollPanel == null)
            {
                return;
            }

            _scrollPanel.OnDeactivateParent();
        }

        public void Tick()
        {
            // realtimeSinceStartup ignores time scale, so the countdown still advances when the
            // game is slowed, and the update runs only once more than a second has passed.
            if (Time.realtimeSinceStartup - _lastUpdate > 1f)
            {
                _lastUpdate = Time.realtimeSinceStartup;
				UpdateRefreshTime();
            }
        }

        private void UpdateRefreshTime()
        {
            // Markets that cannot be refreshed for free keep the paid button and show no countdown
            // text.
            if (!_marketsModel.CanBeFreeRefreshed(_marketId.ToString()))
            {
                return;
            }

            double secondsToRefresh = _marketsModel.SecondsToFreeRefresh(_marketId.ToString());
            // For example, 0 or fewer seconds left flips to the free button on the first tick, and
            // later ticks do nothing while the flag is set. Once the timer is positive again, for
            // example 3725 seconds after a free refresh, the countdown is shown and the paid
            // button returns.
            if (secondsToRefresh <= 0)
            {
                if (!_isFreeRefreshReady)
                {
                    _isFreeRefreshReady = true;
                    OnFreeRefreshReady();
                }
            }
            else
            {
                NextFreeRefreshTime.text = "Free in: " + TimeUtils.FormatRemainingTime((int) secondsToRefresh);
                if (_isFreeRefreshReady)
                {
					OnRefreshUsed();
				}
			}
        }

        private void OnFreeRefreshReady()
        {
            NextFreeRefreshTime.text = string.Empty;

            RefreshForGemsButton.gameObject.SetActive(false);
            RefreshButton.gameObject.SetActive(true);
        }

        private void OnRefreshUsed()
        {
            _isFreeRefreshReady = false;
            RefreshForGemsButton.gameObject.SetActive(true);
            RefreshButton.gameObject.SetActive(false);
        }

        private void OnMarketChanged(MarketsModel.OnMarketChangedEvent evt)
        {
            RefreshItems(false);
        }

        private void RefreshItems(bool refill)
        {
            // The size before rebuilding decides whether the cells must be laid out again or only
            // redrawn.
            int originalCount = _scrollPanel.GetAllData().Count;
			_scrollPanel.Clear();
            List<MarketRewardData> items = _marketsModel.Markets[_marketId.ToString()].MarketItems;

			for (int i = 0; i < items.Count; i++)
			{
				var marketItemData = items[i];
				// Offers with no item type are skipped, because MarketItemBehaviour.SetItem parses
				// that type.
				if (string.IsNullOrEmpty(marketItemData.MarketRewardDefData.item_type))
				{
					Log.Warning($"marketItemData.MarketRewardDefData.item_type is null");
					continue;
				}
				_scrollPanel.AddData(marketItemData);
			}

			// A forced refill or a changed count refills from index 0, for example when 10 offers
			// become 9; an unchanged count only redraws the existing cells.
			if (refill || originalCount != _scrollPanel.GetAllData().Count)
			{
				_scrollPanel.RefillCells(0);
			}
			else
			{
				_scrollPanel.RefreshCells();
			}
		}

        private void OnUpdateCellEvent(Transform cell, int index)
        {
			MarketItemBehaviour marketItemBehaviour = cell.GetComponent<MarketItemBehaviour>();
			var items = _scrollPanel.GetAllData();
			// Cells past the data, for example index 9 with 9 offers, are hidden rather than
			// filled.
			if (index > items.Count - 1)
			{
				marketItemBehaviour.HideContent();
				return;
			}
			MarketRewardData m_marketItemData = _scrollPanel.GetDataAtIndex(index);
			marketItemBehaviour.SetData(m_marketItemData);
        }

        public void OnRefreshClicked()
        {
            // The free path issues its command and rechecks the timer. The paid path first checks
            // that _refreshPrice is affordable, and it also rebuilds the list with a full refill.
            if (_isFreeRefreshReady)
            {
                AddCommand(new RefreshMarketFreeInput() {MarketDefId = _marketDefinition.def_id});
                UpdateRefreshTime();
            }
            else if (GameContext.PriceModelReadOnly.CheckAmount(_refreshPrice))
            {
                AddCommand(new RefreshMarketInput() {MarketDefId = _marketDefinition.def_id});
                UpdateRefreshTime();
                RefreshItems(true);
            }
            else
            {
                RefreshForGemsButton.ShowNegativeResponse(Color.red, "Not enough resources...");
            }
        }
    }
}
