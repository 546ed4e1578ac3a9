/*
 * Pools WeaponView instances keyed by prefab GameObject name through an IdPoolStream set up at
 * game-context ready; its return method is named ReturnWeaponView rather than Return.
 */
using System.Collections.Generic;
using DalleMex.Pooler;

namespace DalleMex.Presentation {

    public class WeaponViewPool : Behaviour {
        public List<WeaponView> WeaponViewPrefabs;
        private Dictionary<string,WeaponView> _prefabs;
        private IdPoolStream _poolStream;

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, WeaponView>();
            foreach (var weaponView in WeaponViewPrefabs) {
                var id = weaponView.gameObject.name;
                // Duplicate names make Add throw before the stream is created.
                _prefabs.Add(id, weaponView);
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public WeaponView Acquire( string id ) {
            // Returns null with a warning when no prefab has this name.
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Missing WeaponView for: " + id );
                return null;
            }

            WeaponView prefab = _prefabs[id];
            WeaponView slot = _poolStream.Acquire<WeaponView>( prefab, id );
            return slot;
        }

        public void ReturnWeaponView(WeaponView weaponView ) {
            // The key is the instance's GameObject name; unknown names are warned about yet still
            // returned to the stream.
            string id = weaponView.gameObject.name;
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Creating new WeaponView pool from returned object:" + id );
            }

            _poolStream.Return<WeaponView>(weaponView, id );
        }
    }
}
