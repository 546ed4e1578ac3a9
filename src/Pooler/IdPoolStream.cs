/*
 * Pools Unity objects in separate FIFO queues keyed by a caller-chosen id string. Acquire hands
 * out the oldest returned instance for that id, restored through AcquireMode, or instantiates the
 * prefab when the queue is empty. It then calls OnAcquiredPooler on the object or its IPoolState
 * component. Return parks the instance through ReturnMode and queues it. An id's queue exists only
 * after its first Acquire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Pooler
{
    public class IdPoolStream : PoolStreamBase, IIdPooler, IPooler
    {
        private Dictionary<string, Queue<PoolValues>> _idStorage;

        public IdPoolStream(int initSize = 10, int poolOutsideY = 5000, PoolMode mode = PoolMode.Position) 
            : base(initSize, poolOutsideY, mode)
        {
            _idStorage = new Dictionary<string, Queue<PoolValues>>();
        }

        /// <inheritdoc/>
        public T Acquire<T>(T prefab, string id) where T : UnityEngine.Object
        {
            T instance;
            Queue<PoolValues> queue;
            if (_idStorage.TryGetValue(id, out queue))
            {
                if (queue.Count > 0)
                {
                    var poolValues = queue.Dequeue();
                    instance = (T)poolValues.Instance;
                    this.AcquireMode<T>(poolValues);
                }
                else
                {
                    instance = this.InstantiatePrefab(prefab);
                }
            }
            else
            {
                instance = this.InstantiatePrefab(prefab);
                queue = new Queue<PoolValues>(initSize);
                // The first acquire for an id creates its queue, sized initSize. The queue starts
                // empty because the new instance is in use.
                _idStorage.Add(id, queue);
            }
            //--- notify as acquired
            IPoolState poolState = instance as IPoolState;
            if (poolState != null)
            {
                poolState.OnAcquiredPooler();
            }
            else if (instance is GameObject gameObject)
            {
                poolState = gameObject.GetComponent<IPoolState>();
                if (poolState != null)
                {
                    poolState.OnAcquiredPooler();
                }
            }
            
            return instance;
        }

        public void Return<T>(T instance, string id) where T : UnityEngine.Object
        {
            Queue<PoolValues> queue;
            // An id that was never acquired has no queue, so the instance is left as it is: not
            // moved and not tracked.
            if (_idStorage.TryGetValue(id, out queue))
            {
                var values = ReturnMode(instance);
                queue.Enqueue(values);
            }
        }

        private T InstantiatePrefab<T>(T prefab) where T : UnityEngine.Object
        {
            T instance = UnityEngine.Object.Instantiate(prefab);
            // Copies the prefab's name so the instance does not carry the "(Clone)" suffix Unity
            // adds.
            instance.name = prefab.name;
            IIdDependencePool pool = instance as IIdDependencePool;
            if (pool != null)
            {
                pool.SetDependenciesPooler(this);
            }
            else if (instance is GameObject gameObject)
            {
                pool = gameObject.GetComponent<IIdDependencePool>();
                if (pool != null)
                {
                    pool.SetDependenciesPooler(this);
                }
            }
            return instance;
        }

        public void Dispose()
        {
            // Drops tracking only; instances already created are not destroyed here.
            _idStorage.Clear();
        }
    }
}
