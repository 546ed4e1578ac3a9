/*
 * Supplies a loop scroll list with ShardSlot objects from the shared pools instead of its own
 * pool. GetObject ignores the index, and both overrides use _pools, which Awake fetches.
 */
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ShardScrollModel : LoopScrollModel
    {
        private PoolsBehaviour _pools;

        public override bool CustomPool => true;

        private void Awake()
        {
            _pools = new PoolsGetter().GetPools();
        }

        public override GameObject GetObject(int index, Transform parent = null)
        {
            var gameObject = _pools.Acquire<ShardSlot>(parent);
            return gameObject.gameObject;
        }

        public override void ReturnObject(Transform oldItem)
        {
            _pools.Return<ShardSlot>(oldItem.GetComponent<ShardSlot>());
        }
    }
}
