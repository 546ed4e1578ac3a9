/*
 * Gives one entry point to two independent pools built with the same settings. Calls with an id go
 * to an IdPoolStream and calls without one go to a TypePoolStream. An instance must be returned
 * the same way it was acquired, because neither stream sees the other's queues.
 */
using System;
using UnityEngine;

namespace DalleMex.Pooler
{
    public class Pooler : ITypePooler, IIdPooler, IPooler
    {
        private readonly PoolMode mode;
        private readonly int initSize;
        private readonly int poolOutsideY;

        private TypePoolStream _typeStream;
        private IdPoolStream _idStream;

        public Pooler(int initSize = 10, int poolOutsideY = 5000, PoolMode mode = PoolMode.Position)
        {
            this.initSize = initSize;
            this.poolOutsideY = poolOutsideY;
            this.mode = mode;

            _typeStream = new TypePoolStream(initSize, poolOutsideY, mode);
            _idStream = new IdPoolStream(initSize, poolOutsideY, mode);
        }

        public PoolMode Mode => mode;

        public int InitSize => initSize;

        public int PoolOutsideY => poolOutsideY;

        public T Acquire<T>(T prefab, string id) where T : UnityEngine.Object
        {
            T instance = _idStream.Acquire(prefab, id);
            return instance;
        }

        /// <inheritdoc/>
        public T Acquire<T>(T prefab) where T : UnityEngine.Object
        {
            // Keyed by T, not by prefab, so prefabs acquired as the same type share one queue.
            var instance = _typeStream.Acquire<T>(prefab);
            return instance;
        }

        /// <inheritdoc/>
        public void Return<T>(T instance) where T : UnityEngine.Object
        {
            _typeStream.Return<T>(instance);
        }

        /// <inheritdoc/>
        public void Return<T>(T instance, string id) where T : UnityEngine.Object
        {
            _idStream.Return<T>(instance, id);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Clears both streams' queues; pooled instances are not destroyed here.
            _typeStream.Dispose();
            _idStream.Dispose();
        }
    }
}
