/*
 * Pools fight effect instances by prefab GameObject name through an IdPoolStream, and also tracks
 * every instance it hands out so ReturnAllEffects can send them all back at once.
 */
using System.Collections.Generic;
using DalleMex.Pooler;

namespace DalleMex.Presentation {

    public class FightEffectsPool : Behaviour {
        public List<FightEffect> FightEffectPrefabs;
        private Dictionary<string,FightEffect> _prefabs;
        private IdPoolStream _poolStream;
        private List<FightEffect> _liveEffects;

        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _prefabs = new Dictionary<string, FightEffect>();
            _liveEffects = new List<FightEffect>();
            foreach (var fightEffect in FightEffectPrefabs) {
                var id = fightEffect.gameObject.name;
                _prefabs.Add(id, fightEffect);
            }
            _poolStream = new IdPoolStream(0, 5000, PoolMode.Single);
        }

        public FightEffect Acquire( string id ) {
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Missing FightEffect for: " + id );
                return null;
            }

            FightEffect prefab = _prefabs[id];
            FightEffect slot = _poolStream.Acquire<FightEffect>( prefab, id );
            // Only successful acquisitions are tracked; an unknown id returns null before reaching
            // this list.
            _liveEffects.Add(slot);
            return slot;
        }

        public void Return(FightEffect fightEffect ) {
            string id = fightEffect.gameObject.name;
            if( !_prefabs.ContainsKey( id ) ) {
                Log.Warning( "Creating new FightEffect pool from returned object:" + id );
            }
            // Removing first keeps _liveEffects to instances still out; an instance not in the
            // list is still returned to the stream.
            _liveEffects.Remove( fightEffect );
            _poolStream.Return<FightEffect>(fightEffect, id );
        }

        public void ReturnAllEffects() {
            // Runs backwards because each Return removes the current item from _liveEffects, which
            // a forward loop would skip past.
            for (int i = _liveEffects.Count - 1; i >= 0; i--){
                Return(_liveEffects[i]);
            }
        }
    }
}
