/*
 * Supplies shop item cells to the looping scroll view from shared pools instead of creating them,
 * which CustomPool returning true signals. Pools are fetched in Awake, so GetObject and
 * ReturnObject rely on Awake having run. GetObject ignores the index and acquires any free item.
 * Returned cells go back through their CurrencyShopItemBehaviour component.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class CurrencyShopItemScrollModel : LoopScrollModel
    {
        private PoolsBehaviour _pools;

        public override bool CustomPool { get { return true; } }

        private void Awake()
        {
            PoolsGetter getter = new PoolsGetter();
            _pools = getter.GetPools();
        }

        public override GameObject GetObject(int index, Transform parent = null)
        {
            Behaviour behaviour = _pools.Acquire<CurrencyShopItemBehaviour>(parent);
            return behaviour.gameObject;
        }

        public override void ReturnObject(Transform oldItem)
        {
            _pools.Return(oldItem.GetComponent<CurrencyShopItemBehaviour>());
        }
    }
}
