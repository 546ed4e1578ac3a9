/*
 * Applies show and hide requests to scene elements looked up by scene and name. An element found
 * right away is toggled at once. Otherwise the latest requested state is stored per scene and
 * name, and applied when a VisualElementCreatedEvent for that pair arrives. Handlers are
 * registered in the constructor.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;
using Utils;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class VisibilityModel : PixelModel<PresentationContext>
    {
        /// <summary>
        /// Maps scene to name to the last stored request. A later request for the same pair
        /// overwrites the earlier one.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, VisiblityMemory>> _visibilityStatuses = new Dictionary<string, Dictionary<string, VisiblityMemory>>();


        public VisibilityModel()
        {
            Context.EventAggregator.Register<ShowElementRequestedEvent>(OnShowRequested);
            Context.EventAggregator.Register<HideElementRequestedEvent>(OnHideRequested);
            Context.EventAggregator.Register<VisualElementCreatedEvent>(OnVisualElementCreated);
        }


        private void OnShowRequested(ShowElementRequestedEvent evt)
        {
            Transform foundElement = Find.FindAnything(evt.Scene, evt.Name);
            if (foundElement != null)
            {
                foundElement.gameObject.SetActive(true);
            }
            else
            {
                // State is stored only when the element is missing. Requests that find the element
                // leave stored entries unchanged, and applying an entry does not remove it.
                Remember(new VisiblityMemory { IsVisible = true, Name = evt.Name, Scene = evt.Scene });
            }
        }


        private void OnHideRequested(HideElementRequestedEvent evt)
        {
            Transform foundElement = Find.FindAnything(evt.Scene, evt.Name);
            if (foundElement != null)
            {
                foundElement.gameObject.SetActive(false);
            }
            else
            {
                Remember(new VisiblityMemory { IsVisible = false, Name = evt.Name, Scene = evt.Scene });
            }
        }


        private void Remember(VisiblityMemory visiblityMemory)
        {
            if (!_visibilityStatuses.ContainsKey(visiblityMemory.Scene))
            {
                _visibilityStatuses.Add(visiblityMemory.Scene, new Dictionary<string, VisiblityMemory>());
            }

            _visibilityStatuses[visiblityMemory.Scene][visiblityMemory.Name] = visiblityMemory;
        }


        private void OnVisualElementCreated(VisualElementCreatedEvent evt)
        {
            // Both keys are checked first, so untracked pairs are skipped without indexing.
            if (_visibilityStatuses.ContainsKey(evt.Scene) && _visibilityStatuses[evt.Scene].ContainsKey(evt.Name))
            {
                // The element is looked up again by scene and name; a null result leaves it
                // untouched.
                VisualElement visualElement = VisualElement.Get(evt.Scene, evt.Name);
                if (visualElement != null)
                {
                    VisiblityMemory visiblityMemory = _visibilityStatuses[evt.Scene][evt.Name];
                    visualElement.gameObject.SetActive(visiblityMemory.IsVisible);
                }
            }
        }


        private struct VisiblityMemory
        {
            public bool IsVisible;
            public string Name;
            public string Scene;
        }
    }
}
