namespace DalleMex.Presentation
{
    using UnityEngine;

    /// <summary>
    /// Loop scroll model for weapon list.
    /// </summary>
    public class WeaponScrollModel : LoopScrollModel
    {
        /// <summary>
        /// Pools connected to this wsize scroll.
        /// </summary>
        private PoolsBehaviour _pools;

        /// <summary>
        /// Tells if this ScrollModel has CustomPool implementation
        /// </summary>
        public override bool CustomPool => true;

        /// <summary>
        /// Called when object is awaken.
        /// </summary>
        private void Awake()
        {
            // Pools are fetched once when the object wakes, so GetObject and ReturnObject always
            // use the same pool set.
            PoolsGetter getter = new PoolsGetter();
            _pools = getter.GetPools();
        }

        /// <summary>
        /// Gets a basic uninitialized object to insert into the scroll view's content.
        /// We may get these objects from a pool or create a new instance or wherever
        /// And the rendering function "UpdateObject" should deal with the uninitialized data later
        /// </summary>
        /// <returns>A basic uninitialized object</returns>
        /// <param name="parent">parent node of the object</param>
        public override GameObject GetObject(int index, Transform parent = null)
        {
            // The index is ignored; every row is a pooled WeaponIcon, and UpdateObject fills in
            // its data later.
            var instance = _pools.Acquire<WeaponIcon>(parent);
            return instance.gameObject;
        }

        /// <summary>
        /// Think twice before you override this function!
        /// There are scroll dependencies that should be released correctly here
        /// Just destroy the instance directly may cause scroll function corruption.
        /// </summary>
        /// <param name="oldItem">The item to release</param>
        public override void ReturnObject(Transform oldItem)
        {
            // The item must carry a WeaponIcon component, because it goes back to the WeaponIcon
            // pool it came from.
            _pools.Return<WeaponIcon>(oldItem.GetComponent<WeaponIcon>());
        }
    }
}
