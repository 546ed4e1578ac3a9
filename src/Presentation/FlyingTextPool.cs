/*
 * Holds two independent pools of flying text, one for FlyingText and one for FlyingUIText, each
 * with its own name-keyed prefab dictionary and IdPoolStream; FlyingUITextsBehaviour uses the UI
 * pair, AcquireUI and ReturnUI, and the two sides share neither prefabs nor instances.
 */
using System.Collections.Generic;
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation {

    public class FlyingTextPool : Behaviour {
        public List<FlyingText> FlyingTextPrefabs;
        private Dictionary<string, FlyingText> _prefabs;
        private IdPoolStream _poolStream;

        /// <summary>
        /// UI-space prefabs, keyed by GameObject name like FlyingTextPrefabs but in a separate
        /// dictionary, so the same name may appear in both lists.
        /// </summary>
        public List<FlyingUIText> FlyingTextPrefabsUI;
        private Dictionary<string, FlyingUIText> _prefabsUI;
        private IdPoolStream _poolStreamUI;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, FlyingText>();
            foreach (var flyingText in FlyingTextPrefabs)
            {
                var id = flyingText.gameObject.name;
                // A duplicate name in one list makes Add throw and stops the rest of setup,
                // including the UI dictionary and both streams below.
                _prefabs.Add(id, flyingText);
            }

            _prefabsUI = new Dictionary<string, FlyingUIText>();
            foreach (var flyingText in FlyingTextPrefabsUI)
            {
                var id = flyingText.gameObject.name;
                _prefabsUI.Add(id, flyingText);
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
            _poolStreamUI = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public FlyingText Acquire(string id)
        {
            if (!_prefabs.ContainsKey(id))
            {
                Log.Warning("Missing FlyingText for: " + id);
                // An unknown id yields a warning and null rather than an exception.
                return null;
            }

            FlyingText prefab = _prefabs[id];
            FlyingText slot = _poolStream.Acquire<FlyingText>(prefab, id);
            return slot;
        }

        public void Return(FlyingText flyingText)
        {
            // The returned instance's GameObject name selects its pool; an unknown name is warned
            // about but still handed to the stream.
            string id = flyingText.gameObject.name;
            if (!_prefabs.ContainsKey(id))
            {
                Log.Warning("Creating new FlyingText pool from returned object:" + id);
            }

            _poolStream.Return<FlyingText>(flyingText, id);
        }

        public FlyingUIText AcquireUI(string id)
        {
            if (!_prefabsUI.ContainsKey(id))
            {
                Log.Warning("Missing FlyingUIText for: " + id);
                return null;
            }

            FlyingUIText prefab = _prefabsUI[id];
            FlyingUIText slot = _poolStreamUI.Acquire<FlyingUIText>(prefab, id);
            return slot;
        }

        public void ReturnUI(FlyingUIText flyingUIText)
        {
            string id = flyingUIText.gameObject.name;
            if (!_prefabsUI.ContainsKey(id))
            {
                Log.Warning("Creating new FlyingUIText pool from returned object:" + id);
            }

            _poolStreamUI.Return<FlyingUIText>(flyingUIText, id);
        }
    }
}
