/*
 * Pools Unity objects in FIFO queues keyed by the generic type T of each call. Acquire reuses the
 * oldest returned instance of that type, restored through AcquireMode, or instantiates the prefab.
 * It then calls OnAcquiredPooler when the instance itself implements IPoolState. Return parks the
 * instance through ReturnMode and queues it under typeof(T).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Pooler
{
    public class TypePoolStream : PoolStreamBase, ITypePooler, IPooler
    {
        private Dictionary<Type, Queue<PoolValues>> _typeStorage;

        public TypePoolStream(int initSize = 10, int poolOutsideY = 5000, PoolMode mode = PoolMode.Position) 
            : base(initSize, poolOutsideY, mode)
        {
            _typeStorage = new Dictionary<Type, Queue<PoolValues>>(10);
        }

        /// <inheritdoc/>
        public T Acquire<T>(T prefab) where T : UnityEngine.Object
        {
            T instance;
            Queue<PoolValues> queue;
            // The key is the compile-time T, not the prefab. Two different GameObject prefabs
            // acquired as GameObject therefore share one queue, and either may be handed out for
            // the other.
            Type type = typeof(T);
            if (_typeStorage.TryGetValue(type, out queue))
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
                _typeStorage.Add(type, queue);
            }

            if (instance is IPoolState gameObject)
            {
                gameObject.OnAcquiredPooler();
            }
            return instance;
        }

        /// <inheritdoc/>
        public void Return<T>(T instance) where T : UnityEngine.Object
        {
            Queue<PoolValues> queue;
            // A type that was never acquired has no queue, so such an instance is neither parked
            // nor tracked.
            if (_typeStorage.TryGetValue(typeof(T), out queue))
            {
                var values = ReturnMode(instance);
                queue.Enqueue(values);
            }
        }

        protected T InstantiatePrefab<T>(T prefab) where T : UnityEngine.Object
        {
            T instance = UnityEngine.Object.Instantiate(prefab);
            // A dependent object receives this stream directly. For a GameObject, the
            // ITypeDependencePool component found by GetComponent receives it.
            if (instance is ITypeDependencePool pool)
            {
                pool.SetDependenciesPooler(this);
            }
            else if (instance is GameObject go && go.GetComponent<ITypeDependencePool>() is ITypeDependencePool dependence)
            {
                dependence.SetDependenciesPooler(this);
            }
            return instance;
        }

        public void Dispose()
        {
            _typeStorage.Clear();
        }
    }
}
