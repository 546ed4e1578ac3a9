/*
 * Writes the current fight seed into a text field whenever a fight starts in this component's core
 * loop.
 */
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightSeedComponent : FightComponentBehaviour
    {
        public TextMeshProUGUI Text;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<FightStartedEvent>(OnFightStarted);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<FightStartedEvent>(OnFightStarted);
        }

        private void OnFightStarted(FightStartedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            // The seed is read from the provider, not from the event.
            Text.text = FightViewDataProvider.FightSeed.ToString();
        }
    }
}
