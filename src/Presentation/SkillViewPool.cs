/*
 * Pools SkillView instances by id: prefabs from the inspector list are indexed by GameObject name
 * once the game context is ready, and Acquire and Return pass instances through an IdPoolStream
 * keyed by the same name.
 */
using System.Collections.Generic;
using DalleMex.Pooler;

namespace DalleMex.Presentation {

    public class SkillViewPool : Behaviour {
        public List<SkillView> SkillViewPrefabs;
        private Dictionary<string,SkillView> _prefabs;
        private IdPoolStream _poolStream;

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, SkillView>();
            foreach (var skillView in SkillViewPrefabs) {
                var id = skillView.gameObject.name;
                // A repeated prefab name makes Add throw, leaving the stream unset.
                _prefabs.Add(id, skillView);
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public SkillView Acquire( string id ) {
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Missing SkillView for: " + id );
                return null;
            }

            SkillView prefab = _prefabs[id];
            SkillView slot = _poolStream.Acquire<SkillView>( prefab, id );
            return slot;
        }

        public void Return(SkillView skillView ) {
            string id = skillView.gameObject.name;
            // An unrecognised name only triggers a warning; the instance is returned under it
            // anyway.
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Creating new SkillView pool from returned object:" + id );
            }

            _poolStream.Return<SkillView>(skillView, id );
        }
    }
}
