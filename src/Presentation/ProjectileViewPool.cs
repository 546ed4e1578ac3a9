/*
 * Pools ProjectileView instances by prefab GameObject name through an IdPoolStream; unlike the
 * other id pools, it tolerates duplicate names in its prefab list.
 */
using System.Collections.Generic;
using DalleMex.Pooler;

namespace DalleMex.Presentation {

    public class ProjectileViewPool : Behaviour {
        public List<ProjectileView> ProjectileViewPrefabs;
        private Dictionary<string,ProjectileView> _prefabs;
        private IdPoolStream _poolStream;

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, ProjectileView>();
            foreach (var projView in ProjectileViewPrefabs) {
                var id = projView.gameObject.name;
                // The first prefab with a given name wins; later duplicates are skipped with a
                // warning instead of making Dictionary.Add throw.
                if( !_prefabs.ContainsKey(id) ) {
                    _prefabs.Add(id, projView);
                } else {
                    Log.Warning( "Duplicate projectile in pool: " + id );
                }
                
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public ProjectileView Acquire( string id ) {
            // Unknown ids produce a warning and null, not an exception.
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Missing ProjectileView for: " + id );
                return null;
            }

            ProjectileView prefab = _prefabs[id];
            ProjectileView slot = _poolStream.Acquire<ProjectileView>( prefab, id );
            return slot;
        }

        public void Return(ProjectileView projectileView ) {
            string id = projectileView.gameObject.name;
            // The instance's GameObject name is its key; an unknown one is warned about but still
            // returned to the stream under that name.
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Creating new ProjectileView pool from returned object:" + id );
            }

            _poolStream.Return<ProjectileView>(projectileView, id );
        }
    }
}
