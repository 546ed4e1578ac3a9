/*
 * Lets the loop scroll take TowerButton objects from the shared pools: CustomPool reports true,
 * and GetObject ignores the index.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Presentation
{
    public class TowerScrollModel : LoopScrollModel
    {
        private PoolsBehaviour _pools;

        public override bool CustomPool { get { return true; } }

        void Awake()
        {
            PoolsGetter poolsGetter = new PoolsGetter();
            _pools = poolsGetter.GetPools();
        }

        public override UnityEngine.GameObject GetObject(int index, UnityEngine.Transform parent = null)
        {
            Behaviour behaviour = _pools.Acquire<TowerButton>(parent);
            return behaviour.gameObject;
        }

        public override void ReturnObject(UnityEngine.Transform oldItem)
        {
            TowerButton behaviour = oldItem.GetComponent<TowerButton>();
            // The button's cat animation is released before the button itself returns, so pooled
            // buttons hold no cat.
            behaviour.OnReturnToPool();
            _pools.Return<TowerButton>(behaviour);
        }
    }
}
