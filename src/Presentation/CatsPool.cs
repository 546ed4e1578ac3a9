/*
 * Pools cat UnitAnimator instances by id: at game-context ready it indexes the inspector prefab
 * list by each prefab's GameObject name, and Acquire and Return route instances through one
 * IdPoolStream keyed by that same name.
 */
using System.Collections.Generic;
using DalleMex.Pooler;

namespace DalleMex.Presentation {

    public class CatsPool : Behaviour {
        public List<UnitAnimator> CatPrefabs;
        private Dictionary<string,UnitAnimator> _prefabs;
        private IdPoolStream _poolStream;

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, UnitAnimator>();
            foreach (var ua in CatPrefabs) {
                var id = ua.gameObject.name;
                // Two prefabs with the same GameObject name make Dictionary.Add throw, which stops
                // setup before the stream is created.
                _prefabs.Add(id, ua);
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public UnitAnimator Acquire( string id ) {
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Missing Cat Animator for: " + id );
                return null;
            }

            UnitAnimator prefab = _prefabs[id];
            UnitAnimator slot = _poolStream.Acquire<UnitAnimator>( prefab, id );
            return slot;
        }

        public void Return(UnitAnimator unitAnimator ) {
            string id = unitAnimator.gameObject.name;
            if( !_prefabs.ContainsKey( id ) ) {
                // An unknown id is only warned about; the instance is still handed to the stream
                // under that name.
                Log.Warning( "Creating new UnitAnimator pool from returned object:" + id );
            }

            _poolStream.Return<UnitAnimator>(unitAnimator, id );
        }
    }
}
