/*
 * Opens the blacksmith screen on a chosen tab and item filter, and passes each activation and
 * deactivation step on to its tab set. Properties arrive either typed as BlacksmithPopupProperties
 * or as name and value strings, which OpenWithUnknownProperties parses.
 */
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine.UI;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class BlacksmithBehaviour : LoopBehaviour<BlacksmithBehaviour.BlacksmithPopupProperties>
    {
        public ItemType DefaultFilter;

        public TabsElement TabsElement;

        #region Behaviour

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            CoreLoop = CoreLoop.Blacksmith;
            TabsElement.SetParent(this);
        }

        /// <summary>
        /// Parsed only when the screen is not already open. For "tab", "craft" gives 0 and any
        /// other value gives 1. For "filter", "boots" and "armor" map to their types and anything
        /// else maps to Gloves. Missing names keep tab 0 and Gloves, and a later repeat of a name
        /// overrides an earlier one.
        /// </summary>
        public override void OpenWithUnknownProperties(UnknownPopupProperties properties)
        {
            base.OpenWithUnknownProperties(properties);
            if (!IsActive)
            {
                var tab = 0;
                var filter = ItemType.Gloves;
                foreach (UnknownPopupProperty property in properties.Properties)
                {
                    if (property.Name == "tab")
                    {
                        if(property.Value == "craft")
                        {
                            tab = 0;
                        }
                        else
                        {
                            tab = 1;
                        }
                    }

                    if (property.Name == "filter")
                    {
                        if (property.Value == "boots")
                        {
                            filter = ItemType.Boots;
                        }
                        else if (property.Value == "armor")
                        {
                            filter = ItemType.Armor;
                        }
                        else
                        {
                            filter = ItemType.Gloves;
                        }
                    }
                }
                ActivateView(new BlacksmithPopupProperties
                {
                    Tab = tab,
                    Filter = filter
                });
            }
        }

        protected override void OnActivateStarted(BlacksmithPopupProperties properties)
        {
            base.OnActivateStarted(properties);
            // Null properties fall back to Gloves here and to tab 0 below.
            DefaultFilter = properties?.Filter ?? ItemType.Gloves;

            TabsElement.OnActivateParent();
            TabsElement.OnTabClicked(properties?.Tab ?? 0);
            // DefaultFilter holds the requested filter only while the tab set activates and the
            // tab is selected; afterwards it is set back to Gloves.
            DefaultFilter = ItemType.Gloves;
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
            base.OnDeactivateCompleted();
            TabsElement.OnDeactivateParentCompleted();
        }

        /// <summary>
        /// The tab index and item filter to open with.
        /// </summary>
        public class BlacksmithPopupProperties : PopupProperties
        {
            public int Tab;
            public ItemType Filter;
        }
        #endregion
    }
}
