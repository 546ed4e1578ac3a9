/*
 * Runs the heroes screen as a loop behaviour that forwards each of its activation and deactivation
 * steps to a tabs element, so the tabs learn when the parent starts and finishes showing or
 * hiding. Activation always selects the first tab.
 */
namespace DalleMex.Presentation
{
    public class HeroesBehaviour : LoopBehaviour<PopupProperties>
    {
        public TabsElement TabsElement;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            CoreLoop = CoreLoop.Heroes;
            
            TabsElement.SetParent(this);
        }
        
        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);
            
            ShowNoCurrencies();
            
            // Tab 0 is selected before the tabs are told the parent is activating.
            TabsElement.OnTabClicked(0);
            TabsElement.OnActivateParent();
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            TabsElement.OnDeactivateParent();
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            TabsElement.OnActivateParentCompleted();
        }

        protected override void OnDeactivateCompleted()
        {
            // Every tab is hidden before the tabs element and the base finish deactivating, which
            // lets each tab run its own Hide logic while still active.
            foreach ( TabBehaviour tab in TabsElement.Tabs)
            {
                tab.Hide();
            }
            
            TabsElement.OnDeactivateParentCompleted();
            base.OnDeactivateCompleted();
        }
    }
}
