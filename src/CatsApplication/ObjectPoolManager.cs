/*
 * Registers object pools by name in one static dictionary that every instance shares. Initialize
 * must run before AllocatePool, GetPool or Dispose. Dispose disposes every registered pool and
 * then empties the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.CatsApplication
{
	public class ObjectPoolManager : MonoBehaviour, IDisposable {

		static Dictionary<string, ObjectPool> _pools;

		public void Initialize()
		{
			_pools = new Dictionary<string, ObjectPool>();
		}

		public ObjectPool AllocatePool(string p_name, GameObject p_objectPrototype, int p_initSize, bool p_expandable, int p_maxSize, bool p_dontDestroyOnLoad) {
			ObjectPool pool = new ObjectPool(this, p_initSize, p_objectPrototype, p_dontDestroyOnLoad);
			pool.expandable = p_expandable;
			pool.maxSize = p_maxSize;
			// Dictionary.Add throws on a name that is already registered, so each pool name must
			// be unique.
			_pools.Add(p_name, pool);
			return pool;
		}

	    public ObjectPool GetPool(string p_name)
	    {
	        if (_pools.ContainsKey(p_name))
	        {
	            return _pools[p_name];
	        }

	        // An unknown name gives null rather than an exception.
	        return null;
	    }

		public void Dispose()
		{
			foreach (ObjectPool pool in _pools.Values)
			{
				pool.Dispose();
			}
			_pools.Clear();
		}
	}
}
