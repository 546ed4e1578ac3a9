/*
 * Keeps one list of decoration objects per element and shows only the list for the current
 * element. OnGameContextReady maps the five element types to their lists and hides all of them.
 * Show then hides the previous element's objects before activating the requested ones.
 */
using System.Collections.Generic;
using UnityEngine;

using DalleMex.Game;

namespace DalleMex.Presentation {
    public class HeroDetailElementalObjects : Behaviour {
        public List<GameObject> Sun;
        public List<GameObject> Moon;
        public List<GameObject> Fire;
        public List<GameObject> Water;
        public List<GameObject> Metal;

        private ElementType _currentElement;

        /// <summary>
        /// Filled in OnGameContextReady with Dictionary.Add, which throws if a key is added twice,
        /// so that method must run only once per instance.
        /// </summary>
        private readonly Dictionary<ElementType, List<GameObject>> _objects = new Dictionary<ElementType, List<GameObject>>();

        public override void OnGameContextReady() {
            base.OnGameContextReady();

            _currentElement = ElementType.None;

            _objects.Add(ElementType.Sun,    Sun);
            _objects.Add(ElementType.Moon,   Moon);
            _objects.Add(ElementType.Fire,   Fire);
            _objects.Add(ElementType.Water,  Water);
            _objects.Add(ElementType.Metal,  Metal);
            
            HideAll();
        }

        private void HideAll() {
            Hide(ElementType.Sun);
            Hide(ElementType.Moon);
            Hide(ElementType.Fire);
            Hide(ElementType.Water);
            Hide(ElementType.Metal);
        }

        private void Hide(ElementType element) {
            foreach (GameObject g in _objects[element]) {
                g.SetActive(false);
            }
        }

        public void Show(ElementType element) {
            // None marks that nothing is shown yet. The element passed in must be one of the five
            // mapped types, since no other key exists in the map.
            if (_currentElement != ElementType.None) {
                Hide(_currentElement);
            }

            _currentElement = element;

            foreach (GameObject g in _objects[element]) {
                g.SetActive(true);
            }
        }
    }
}
