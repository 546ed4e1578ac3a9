/*
 * Holds the park-and-restore logic shared by the pool streams, governed by the mode chosen at
 * construction. In Activation mode, returned objects are deactivated and then reactivated on
 * acquire. In Position mode, they are lifted to y = poolOutsideY and moved back to their recorded
 * position on acquire. Only MonoBehaviour and GameObject instances are changed; other objects are
 * only stored.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DalleMex.Pooler
{
    public class PoolStreamBase
    {
        protected readonly PoolMode mode;
        protected readonly int initSize;
        protected readonly int poolOutsideY;
        
        public PoolStreamBase(int initSize = 10, int poolOutsideY = 5000, PoolMode mode = PoolMode.Position)
        {
            this.initSize = initSize;
            this.poolOutsideY = poolOutsideY;
            this.mode = mode;
        }

        public PoolMode Mode => mode;

        public int InitSize => initSize;

        public int PoolOutsideY => poolOutsideY;

        /// <summary>
        /// Only restores the object; the derived streams call OnAcquiredPooler themselves
        /// afterwards.
        /// </summary>
        protected void AcquireMode<T>(PoolValues poolValues) where T : UnityEngine.Object
        {
            T instance = (T)poolValues.Instance;
            GameObject gameObject = null;

            if (instance is MonoBehaviour mono)
            {
                switch (mode)
                {
                    case PoolMode.Activation:
                        mono.gameObject.SetActive(true);
                        break;
                    case PoolMode.Position:
                        // Puts the object back where it was returned, for example from (3, 5000,
                        // 0) back to (3, 1, 0).
                        mono.transform.position = poolValues.Position;
                        break;
                }
            }
            else if (instance is GameObject)
            {
                gameObject = instance as GameObject;

                switch (mode)
                {
                    case PoolMode.Activation:
                        gameObject.SetActive(true);
                        break;
                    case PoolMode.Position:
                        gameObject.transform.position = poolValues.Position;
                        break;
                }
            }
        }

        /// <summary>
        /// Records the instance with its current position so Position mode can undo the lift. A
        /// mode with no case here leaves the object where it is.
        /// </summary>
        protected PoolValues ReturnMode(Object instance)
        {
            PoolValues poolValues = new PoolValues();
            poolValues.Instance = instance;
            IPoolState poolState = null;
            GameObject gameObject = null;

            if (instance is MonoBehaviour mono)
            {
                // Looked up among the GameObject's components, so it may be a component other than
                // this one.
                poolState = mono.GetComponent<IPoolState>();
                poolValues.Position = mono.transform.position;
                switch (mode)
                {
                    case PoolMode.Activation:
                        mono.gameObject.SetActive(false);
                        break;
                    case PoolMode.Position:
                        Vector3 position = poolValues.Position;
                        // Only y changes: an object returned at (3, 1, 0) with poolOutsideY 5000
                        // is parked at (3, 5000, 0).
                        position.y = poolOutsideY;
                        mono.transform.position = position;
                        break;
                }
            }
            else if (instance is GameObject)
            {
                gameObject = instance as GameObject;
                poolState = gameObject.GetComponent<IPoolState>();
                poolValues.Position = gameObject.transform.position;

                switch (mode)
                {
                    case PoolMode.Activation:
                        gameObject.SetActive(false);
                        break;
                    case PoolMode.Position:
                        Vector3 position = poolValues.Position;
                        position.y = poolOutsideY;
                        gameObject.transform.position = position;
                        break;
                }
            }

            // An object that is neither a MonoBehaviour nor a GameObject gets no callback.
            if (poolState != null)
            {
                poolState.OnReturnedPooler();
            }

            return poolValues;
        }
    }
}
