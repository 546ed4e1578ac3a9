/*
 * Lays out flat fight backgrounds side by side. A show request takes one pooled background per id,
 * and once each of them has reported its half width, all listed backgrounds are placed along x in
 * list order. Ending the stage or a dispose request from this core loop returns them to the pool.
 */
using DalleMex.Common;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FlatBackgroundComponent : FightComponentBehaviour
    {
        /// <summary>
        /// Number of backgrounds whose half width is still unknown; set to the id count on each
        /// show request and lowered by one per report.
        /// </summary>
        private int _backgroundsWaitingForSprite;
        private readonly List<FightBackground> _backgrounds = new List<FightBackground>();

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<ShowFlatFightBackgroundRequestedEvent>(OnShowFlatFightBackgroundRequested);
            EventAggregator.Register<DisposeFightBackgroundRequestedEvent>(OnDisposeFightBackgroundRequested);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<ShowFlatFightBackgroundRequestedEvent>(OnShowFlatFightBackgroundRequested);
            EventAggregator.Unregister<DisposeFightBackgroundRequestedEvent>(OnDisposeFightBackgroundRequested);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
        }

        private void OnShowFlatFightBackgroundRequested(ShowFlatFightBackgroundRequestedEvent evt)
        {
            _backgroundsWaitingForSprite = evt.BackgroundIds.Length;

            foreach (string id in evt.BackgroundIds)
            {
                PoolsBehaviour pools = PresentationContext.Pools;

                FightBackground fb = pools.Acquire<FightBackground>(transform);
                // Listed before Init, as a background may report its width during Init.
                _backgrounds.Add(fb);

                // With AddOnce, each background reports to this handler at most once.
                fb.OnHalfWidthCalculated.AddOnce(OnBackgroundHalfWidthCalculated);
                fb.Init(id);

                fb.gameObject.SetLayer(transform.gameObject.layer, true);
            }
        }

        private void OnBackgroundHalfWidthCalculated(FightBackground fightBackground)
        {
            _backgroundsWaitingForSprite--;

            // Layout runs only when the count drops to exactly zero; with an empty id list nothing
            // reports, so no layout happens.
            if (_backgroundsWaitingForSprite == 0)
            {
                OnAllBackgroundsHalfWidthCalculated();
            }
        }

        private void OnAllBackgroundsHalfWidthCalculated()
        {
            // The first background sits at 0 and each later one is centred one half width past the
            // previous right edge. With half widths 5, 3 and 4, the positions are 0, 8 and 15.
            float offset = 0f;

            foreach (FightBackground fightBackground in _backgrounds)
            {
                if (offset > 0f)
                {
                    offset += fightBackground.HalfWidth;
                }

                fightBackground.transform.localPosition = new Vector2(offset, 0f);
                offset += fightBackground.HalfWidth;
            }
        }

        private void OnStageEnded(StageEndedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }
            RemoveBackgrounds();
        }

        private void OnDisposeFightBackgroundRequested(DisposeFightBackgroundRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            RemoveBackgrounds();
        }

        private void RemoveBackgrounds()
        {
            foreach (FightBackground fightBackground in _backgrounds)
            {
                // Each background goes back to the pool, then the list is cleared so later layouts
                // leave them out.
                PresentationContext.Pools.Return(fightBackground);
            }

            _backgrounds.Clear();
        }
    }
}
