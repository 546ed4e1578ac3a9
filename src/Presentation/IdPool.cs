/*
 * Generic pool that hands out and takes back instances of one component type, keyed by prefab
 * GameObject name; subclasses set _poolName to label its warnings. Prefabs come from the inspector
 * list and are indexed once the game context is ready.
 */
using System.Collections.Generic;
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation {

    public class IdPool<T> : Behaviour where T : Component {
        public List<T> Prefabs;
        private Dictionary<string,T> _prefabs;
        private IdPoolStream _poolStream;
        protected string _poolName = "IdPool";

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, T>();
            foreach (var id in Prefabs) {
                var name = id.gameObject.name;
                // Duplicate prefab names make Add throw and leave the pool without a stream.
                _prefabs.Add(name, id);
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public T Acquire(string id ) {
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning(_poolName + ": Missing prefab for: " + id );
                return null;
            }

            T prefab = _prefabs[id];
            T slot = _poolStream.Acquire<T>( prefab, id );
            return slot;
        }

        public void Return(T instance ) {
            string id = instance.gameObject.name;
            if( !_prefabs.ContainsKey( id ) ) {
                // Unknown names are only warned about; the instance still goes to the stream.
                Log.Warning( _poolName + ": Unknown returned object:" + id );
            }

            _poolStream.Return<T>(instance, id );
        }
    }
}
