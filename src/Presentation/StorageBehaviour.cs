/*
 * A storage popup loop that drives a set of tabs. When the game context is ready, it marks itself
 * as the Storage core loop and becomes the tabs' parent. On each activation it selects the first
 * tab, and it passes its activation and deactivation stages on to the tabs.
 */
using DalleMex.Game;
using DG.Tweening;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class StorageBehaviour : LoopBehaviour<PopupProperties>
    {
        public TabsElement TabsElement;
        
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            CoreLoop = global::CoreLoop.Storage;
            TabsElement.SetParent(this);
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);
            ShowNoCurrencies();

            TabsElement.OnActivateParent();
            TabsElement.OnTabClicked(0);
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            TabsElement.OnActivateParentCompleted();
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            TabsElement.OnDeactivateParent();
        }

        protected override void OnDeactivateCompleted()
        {
            // Each tab is hidden before the tabs element and the base class are told that
            // deactivation has completed.
            foreach (var tabBehaviour in TabsElement.Tabs)
            {
                tabBehaviour.Hide();
            }
            
            TabsElement.OnDeactivateParentCompleted();
            base.OnDeactivateCompleted();
        }
    }
}
