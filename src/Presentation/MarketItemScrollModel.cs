/*
 * Supplies market scroll cells from the shared object pools instead of the scroll's built-in
 * pooling. CustomPool opts in, Awake fetches the pools once, and GetObject and ReturnObject
 * acquire and return MarketItemBehaviour instances, ignoring the index.
 */
using UnityEngine;
using DalleMex.Pooler;

namespace DalleMex.Presentation
{
    public class MarketItemScrollModel : LoopScrollModel
    {
        private PoolsBehaviour _pools;
        public override bool CustomPool => true;

        private void Awake()
        {
            var poolsGetter = new PoolsGetter();
            _pools = poolsGetter.GetPools();
        }

        public override GameObject GetObject(int index, Transform parent = null)
        {
            var marketItem = _pools.Acquire<MarketItemBehaviour>(parent);
            return marketItem.gameObject;
        }

        public override void ReturnObject(Transform oldItem)
        {
            _pools.Return(oldItem.GetComponent<MarketItemBehaviour>());
        }
    }
}
