/*
 * Turns background clicks into a signal. After an enable request from the same core loop, each
 * background click in that loop dispatches the signal the request supplied.
 */
using DalleMex.Common;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class FightScreenClickComponent : FightComponentBehaviour
    {
        /// <summary>
        /// Never cleared in this class, so once enabled every later click dispatches; a new request
        /// only replaces the signal.
        /// </summary>
        private bool _isActive;
        private Signal _signalClicked;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<EnableFullScreenClickRequestedEvent>(OnFullScreenClickRequested);
            EventAggregator.Register<BgClickEvent>(OnClicked);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<EnableFullScreenClickRequestedEvent>(OnFullScreenClickRequested);
            EventAggregator.Unregister<BgClickEvent>(OnClicked);
        }

        private void OnFullScreenClickRequested(EnableFullScreenClickRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            _isActive = true;
            _signalClicked = evt.SignalClicked;
        }

        private void OnClicked(BgClickEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            if (_isActive)
            {
                _signalClicked.Dispatch();
            }
        }
    }
}
