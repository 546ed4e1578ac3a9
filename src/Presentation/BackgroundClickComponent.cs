/*
 * Forwards background pointer input (click, press and release) as aggregator events tagged with
 * this fight's CoreLoop, so listeners can tell which fight view was touched.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class BackgroundClickComponent : FightComponentBehaviour
    {
        public void OnClicked()
        {
            EventAggregator.Trigger(new BgClickEvent {CoreLoop =  CoreLoop});
        }

        public void OnDown()
        {
            EventAggregator.Trigger(new BgDownEvent {CoreLoop = CoreLoop});
        }

        public void OnUp()
        {
            EventAggregator.Trigger(new BgUpEvent {CoreLoop = CoreLoop});
        }
    }
}
