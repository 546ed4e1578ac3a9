using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// A named pool of copies of one prototype, allocated by ObjectPoolManager. The constructor
    /// creates the initial copies inactive under the manager; Dispose destroys them.
    /// </summary>
    public class ObjectPool : IDisposable
    {
        public bool expandable;
        public int maxSize;

        private readonly List<GameObject> _objects = new List<GameObject>();

        public ObjectPool(ObjectPoolManager manager, int initSize, GameObject objectPrototype, bool dontDestroyOnLoad)
        {
            for (int i = 0; i < initSize; i++)
            {
                GameObject instance = UnityEngine.Object.Instantiate(objectPrototype, manager.transform);
                instance.SetActive(false);
                if (dontDestroyOnLoad)
                {
                    UnityEngine.Object.DontDestroyOnLoad(instance);
                }
                _objects.Add(instance);
            }
        }

        public void Dispose()
        {
            foreach (GameObject instance in _objects)
            {
                UnityEngine.Object.Destroy(instance);
            }
            _objects.Clear();
        }
    }
}
