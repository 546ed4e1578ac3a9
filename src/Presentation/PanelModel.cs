/*
 * Scene model for panels: OpenPanel loads the scene named after the panel enum and, once loaded,
 * raises an open request for the panel behaviour to handle; AutoLoadPanels holds CurrenciesUI and
 * FlyingTexts.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Presentation
{
    public class PanelModel : SceneModel {

        public readonly List<Panel> AutoLoadPanels;
        public PanelModel() {

            AutoLoadPanels = new List<Panel>();
            AutoLoadPanels.Add(Panel.CurrenciesUI);

            AutoLoadPanels.Add(Panel.FlyingTexts);
        }
	    public void OpenPanel<T>( Panel panel, T properties = null ) where T : PanelProperties {
		    OpenScene( panel.ToString(), () => { OpenPanelWhenSceneLoaded( panel, properties ); } );
	    }
	    private void OpenPanelWhenSceneLoaded<T>( Panel panelId, T properties ) where T : PanelProperties {
            // T picks the event type, so it must equal the panel's properties type to reach that
            // panel.
            Context.EventAggregator.Trigger( new PanelBehaviour<T>.OnPanelOpenRequestedEvent {
                PanelId = panelId,
                Properties = properties
            } );
	    }
    }
}
