/*
 * Tracks which hero instance ids are chosen for evolving, with a separate counter for how many are
 * selected. Deselected ids stay in the map with the value false, so GetList and CreateCopy return
 * only the ids set to true.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation {
    public class SelectedEvolveHeroes {

        private readonly Dictionary<int, bool> _heroes;
        
        public int NumberOfSelected { get; private set; }
        
        public SelectedEvolveHeroes() {
            _heroes = new Dictionary<int, bool>();
            NumberOfSelected = 0;
        }

        public bool IsHeroSelected(int heroInstId) {
            return _heroes.ContainsKey(heroInstId) && _heroes[heroInstId];
        }

        public void RemoveFromSelected(int heroInstId) {
            // Decrements without checking, so callers check IsHeroSelected first, as the evolve
            // list does.
            NumberOfSelected--;
            _heroes[heroInstId] = false;
        }

        public void AddToSelected(int heroInstId) {
            if (!_heroes.ContainsKey(heroInstId)) {
                _heroes.Add(heroInstId, true);
            } else {
                _heroes[heroInstId] = true;
            }

            // The count rises on every call, including for an id that is already true.
            NumberOfSelected++;
        }

        public void Clear() {
            _heroes.Clear();
            NumberOfSelected = 0;
        }

        public List<int> GetList() {
            List<int> result = new List<int>();

            foreach (KeyValuePair<int, bool> item in _heroes) {
                if (item.Value) {
                    result.Add(item.Key);
                }
            }

            return result;
        }

        public SelectedEvolveHeroes CreateCopy() {
            SelectedEvolveHeroes copy = new SelectedEvolveHeroes();
            
            List<int> list = GetList();

            foreach (int item in list) {
                copy.AddToSelected(item);
            }

            return copy;
        }
    }
}
