/*
 * Supplies the dungeon map's scroll view with cells taken from the shared pools. CustomPool
 * returns true, GetObject acquires a strip holder under the given parent, and ReturnObject hands
 * the holder back.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class DungeonLoopScrollModel : LoopScrollModel
    {
        public override bool CustomPool
        {
            get { return true; }
        }

        private PoolsBehaviour _pools;

        private void Awake()
        {
            var getter = new PoolsGetter();
            // The pools are fetched in Awake, so GetObject and ReturnObject need Awake to have run
            // first.
            _pools = getter.GetPools();
        }

        public override GameObject GetObject(int index, Transform parent = null)
        {
            var behaviour = _pools.Acquire<DungeonMapStripHolderBehaviour>(parent);
            return behaviour.gameObject;
        }

        public override void ReturnObject(Transform oldItem)
        {
            _pools.Return(oldItem.GetComponent<DungeonMapStripHolderBehaviour>());
        }
    }
}
