/*
 * Keeps a static registry of visual elements, shared by all instances and keyed first by scene
 * name and then by object name, so any code can look one up with Get. Once the game context is
 * ready, an element registers itself and announces a VisualElementCreatedEvent. It removes itself
 * from the registry when destroyed.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    public class VisualElement : Behaviour
    {
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            _name = gameObject.name;
            _scene = gameObject.scene.name;
            Register(this);
            EventAggregator.Trigger(new VisualElementCreatedEvent
            {
                Name = _name,
                Scene = _scene
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unregister(this);
        }

        private static void Register(VisualElement visualElement)
        {
            var sceneName = visualElement.gameObject.scene.name;
            var buttonName = visualElement.gameObject.name;
            
            // The registry is created lazily on the first registration.
            if (_visualElements == null)
            {
                _visualElements = new Dictionary<string, Dictionary<string, VisualElement>>();
            }

            if (!_visualElements.ContainsKey(sceneName))
            {
                _visualElements.Add(sceneName, new Dictionary<string, VisualElement>());
            }

            // When a name is repeated within one scene, the first element stays registered and the
            // later one is only logged.
            if (_visualElements[sceneName].ContainsKey(buttonName))
            {
                Log.Warning($"Duplicate VisualElement detected: {buttonName} in: {sceneName}");
            }
            else
            {
                _visualElements[sceneName].Add(buttonName, visualElement);
            }
        }

        private static void Unregister(VisualElement buttonElement)
        {
            var sceneName = buttonElement.gameObject.scene.name;
            // There is nothing to remove if no element was ever registered or the scene has no
            // entry. Remove itself ignores an absent name.
            if (_visualElements == null
                || sceneName == null
                || !_visualElements.ContainsKey(sceneName))
            {
                return;
            }

            _visualElements[sceneName].Remove(buttonElement.gameObject.name);
        }

        /// <summary>
        /// Returns null for an unknown scene or name. The registry must already exist, and it is
        /// only created by a registration.
        /// </summary>
        public static VisualElement Get(string scene, string name)
        {
            return _visualElements.ContainsKey(scene) ? (_visualElements[scene].ContainsKey(name) ? _visualElements[scene][name] : null) : null;
        }

        protected string _name;
        protected string _scene;
        private static Dictionary<string, Dictionary<string, VisualElement>> _visualElements;
    }
}
