/*
 * Adds core-loop routing to a popup. Opening, closing and completion are driven by events that
 * carry a CoreLoop value, and each instance reacts only to events for its own loop. The active
 * loop is recorded in CoreLoopModel.ActivatedLoop. With a CoreLoop of None, closing falls back to
 * normal popup handling.
 */
using DalleMex.Common;

namespace DalleMex.Presentation
{
    public class LoopBehaviour<T> : PopupBehaviour<T>
        where T : PopupProperties
    {
        protected CoreLoop CoreLoop;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<CityBehaviour.OnLocationOpenEvent>(OnLocationOpen, HandlerPriority.NORMAL);
            EventAggregator.Register<OnLoopCloseRequestedEvent>(OnLoopCloseRequested, HandlerPriority.NORMAL);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<CityBehaviour.OnLocationOpenEvent>(OnLocationOpen);
            EventAggregator.Unregister<OnLoopCloseRequestedEvent>(OnLoopCloseRequested);
        }

        private void OnLocationOpen(CityBehaviour.OnLocationOpenEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }
			// Non-empty properties go through OpenWithUnknownProperties, which subclasses can
			// override to interpret them; otherwise the view opens with null properties.
			if (evt.Properties != null && evt.Properties.Properties.Count > 0)
			{
				OpenWithUnknownProperties(evt.Properties);
			}
			else
			{
				ActivateView(null);
			}

            PresentationContext.CoreLoopModel.ActivatedLoop = CoreLoop;

            EventAggregator.Trigger(new OnLoopOpenCompletedEvent()
            {
                CoreLoop = CoreLoop
            });
        }

        private void OnLoopCloseRequested(OnLoopCloseRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }
            DeactivateView();
        }

        protected override void OnDeactivateCompleted()
        {
			// Without a loop, normal popup completion runs. With a loop, the base completion is
			// not called; instead the active loop is cleared and OnLoopCloseCompletedEvent
			// announces the close.
			if (CoreLoop == CoreLoop.None)
			{
				base.OnDeactivateCompleted();
				return;
			}
            PresentationContext.CoreLoopModel.ActivatedLoop = CoreLoop.None;
            EventAggregator.Trigger(new OnLoopCloseCompletedEvent()
            {
                CoreLoop = CoreLoop
            });
        }

        public override void OnCloseButtonClicked()
        {
			if (CoreLoop == CoreLoop.None)
			{
				base.OnCloseButtonClicked();
            }
            else
            {
                // When this loop is the active one, the close goes out as an event, which this
                // instance also receives in OnLoopCloseRequested; otherwise the view deactivates
                // directly.
                if (PresentationContext.CoreLoopModel.ActivatedLoop == CoreLoop)
                {
                    EventAggregator.Trigger(new OnLoopCloseRequestedEvent()
                    {
                        CoreLoop = CoreLoop
                    });
                }
                else
                {
                    DeactivateView();
                }
            }
        }

        protected override void DeactivateView(bool withAnimation = true)
        {
            // The close-started event is raised before the base deactivation begins.
            EventAggregator.Trigger(new OnLoopCloseStartedEvent()
            {
                CoreLoop = CoreLoop
            });
            base.DeactivateView(withAnimation);

        }
    }
}
