/*
 * Supplies a loop scroll list with ItemSlot objects from the shared pools instead of its own pool.
 * GetObject ignores the index, and both overrides use _pools, which is fetched in Awake, so Awake
 * must have run first.
 */
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ItemScrollModel : LoopScrollModel
    {
        private PoolsBehaviour _pools;
        public override bool CustomPool => true;

        private void Awake()
        {
            _pools = new PoolsGetter().GetPools();
        }

        public override GameObject GetObject(int index, Transform parent = null)
        {
            var gameObject = _pools.Acquire<ItemSlot>(parent);
            return gameObject.gameObject;
        }

        public override void ReturnObject(Transform oldItem)
        {
            _pools.Return<ItemSlot>(oldItem.GetComponent<ItemSlot>());
        }
    }
}
