/*
 * Supplies hero icon cells to a looping scroll view through two levels of pooling. Cells the view
 * gives back are detached and kept in a local list. GetObject reuses the first of those, resetting
 * its transform under the new parent, and falls back to the shared pools only when the list is
 * empty. ClearCells hands every locally kept icon back to the shared pools and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroScrollModel : LoopScrollModel
    {
        private PoolsBehaviour _pools;
        private readonly List<HeroIcon> _pool = new List<HeroIcon>();
        public override bool CustomPool => true;

        public override GameObject GetObject(int index, Transform parent = null)
        {
            if (_pool.Count > 0)
            {
                HeroIcon heroIcon = _pool[0];
                _pool.Remove(heroIcon);
                heroIcon.transform.SetParent(parent);
                heroIcon.transform.localRotation = Quaternion.identity;
                heroIcon.transform.localPosition = Vector2.zero;
                heroIcon.transform.localScale = Vector3.one;
                return heroIcon.gameObject;
            }
            Behaviour item = Pools.Acquire<HeroIcon>(parent);  
            return item.gameObject;
        }

        public override void ReturnObject(Transform oldItem)
        {
            HeroIcon heroIcon = oldItem.GetComponent<HeroIcon>();
            heroIcon.transform.SetParent(null);
            _pool.Add(heroIcon);
        }
        
        public override void ClearCells()
        {
            foreach (HeroIcon heroIcon in _pool)
            {
                Pools.Return(heroIcon);
            }
            _pool.Clear();
        }

        /// <summary>
        /// Found through PoolsGetter on first use and cached after that.
        /// </summary>
        private PoolsBehaviour Pools
        {
            get
            {
                if (_pools == null)
                {
                    PoolsGetter poolsGetter = new PoolsGetter();
                    _pools = poolsGetter.GetPools();
                }

                return _pools;
            }
        }
    }
}
