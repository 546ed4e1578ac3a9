/*
 * Passes flying-text requests from the event aggregator to the FlyingTextsBehaviour on the same
 * object, for plain text, damage results and heal results, and ignores requests from other core
 * loops.
 */
using DalleMex.Common;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Presentation
{
    [RequireComponent(typeof(FlyingTextsBehaviour))]
    public class FlyingTextComponent : FightComponentBehaviour
    {
        /// <summary>
        /// Cached in OnGameContextReady; RequireComponent keeps the behaviour present on this
        /// object.
        /// </summary>
        private FlyingTextsBehaviour _flyingTextsBehaviour;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            _flyingTextsBehaviour = GetComponent<FlyingTextsBehaviour>();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<ShowFlyingTextRequestedEvent>(OnShowFlyingTextRequested);
            EventAggregator.Register<ShowDamageTextRequestedEvent>(OnShowDamageTextRequested);
            EventAggregator.Register<ShowHealTextRequestedEvent>(OnShowHealTextRequested);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<ShowFlyingTextRequestedEvent>(OnShowFlyingTextRequested);
            EventAggregator.Unregister<ShowDamageTextRequestedEvent>(OnShowDamageTextRequested);
            EventAggregator.Unregister<ShowHealTextRequestedEvent>(OnShowHealTextRequested);
        }

        private void OnShowFlyingTextRequested(ShowFlyingTextRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            ShowFlyingText(evt.Text, evt.Position);
        }

        private void OnShowDamageTextRequested(ShowDamageTextRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            ShowDamageText(evt.DamageResult, evt.Position);
        }

        private void OnShowHealTextRequested(ShowHealTextRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            ShowHealText(evt.HealingResult, evt.Position);
        }

        private void ShowFlyingText(string text, Vector2 position)
        {
            _flyingTextsBehaviour.ShowFlyingText(text, position);
        }

        /// <summary>
        /// Public, so code can show text directly, without the core loop check the event handlers
        /// apply.
        /// </summary>
        public void ShowDamageText(DamageResult damageResult, Vector2 position)
        {
            _flyingTextsBehaviour.ShowDamageText(damageResult, position);
        }

        public void ShowHealText(HealingResult healingResult, Vector2 position)
        {
            // Only the final heal amount and the critical flag are passed on, not the whole
            // healing result.
            _flyingTextsBehaviour.ShowHealText(healingResult.FinalHeal, healingResult.IsCritical, position);
        }
    }
}
