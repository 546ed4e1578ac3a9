/*
 * Base for event-opened panels: each listens for open requests typed to its properties class and,
 * if the request names its PanelId and it is inactive, activates and keeps the properties for
 * subclasses.
 */
using DalleMex.Common;

namespace DalleMex.Presentation {
    public class PanelBehaviour<T> : Behaviour where T : PanelProperties {
	    public struct OnPanelOpenRequestedEvent : IEvent {

		    public Panel PanelId;
		    public T Properties;
	    }

        protected Panel PanelId;
        protected T _openProperties;
	    protected override void RegisterEvents() {
		    base.RegisterEvents();
		    // The nested event type differs per T, so only panels with the matching T receive it.
		    EventAggregator.Register<OnPanelOpenRequestedEvent>( PanelOpenRequestedHandler );
	    }
	    protected override void UnregisterEvents() {
		    base.UnregisterEvents();
		    EventAggregator.Unregister<OnPanelOpenRequestedEvent>( PanelOpenRequestedHandler );
	    }

	    private void PanelOpenRequestedHandler(OnPanelOpenRequestedEvent evt) {
		    if( evt.PanelId == PanelId && !IsActive ) {
			    ActivateView( evt.Properties );
		    }
	    }

	    protected virtual void ActivateView(T properties) {
		    _openProperties = properties;
	    }
    }
}
