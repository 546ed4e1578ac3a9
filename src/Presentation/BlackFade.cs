using DG.Tweening;
using DalleMex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A black screen over one core loop that fades to a given opacity on request.
    /// </summary>
    public class BlackFade : Behaviour
    {
        /// <summary>
        /// Fades the black screen of CoreLoop to the opacity Fade (0 clear, 1 black) over Duration
        /// seconds, after Delay seconds; FromInstantBlack turns it fully black first.
        /// </summary>
        public struct BlackFadeRequestedEvent : IEvent
        {
            public CoreLoop CoreLoop;
            public int Delay;
            public int Duration;
            public int Fade;
            public bool FromInstantBlack;
        }

        public CoreLoop CoreLoop;
        public Image Image;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<BlackFadeRequestedEvent>(OnBlackFadeRequested);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<BlackFadeRequestedEvent>(OnBlackFadeRequested);
        }

        private void OnBlackFadeRequested(BlackFadeRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            Image.DOKill();

            if (evt.FromInstantBlack)
            {
                Color color = Image.color;
                color.a = 1;
                Image.color = color;
            }

            Image.DOFade(evt.Fade, evt.Duration).SetDelay(evt.Delay);
        }
    }
}
