/*
 * Keeps its GameObject across scene loads, creates a T in Awake and calls its TickUpdate every
 * Unity frame.
 */
using DalleMex.Common;
using UnityEngine;

namespace Plugins.DalleMex.Common
{
    public abstract class ApplicationComponent<T> : MonoBehaviour where T : IUnityUpdateContext, new()
    {
        protected T _commonApplication;
        protected virtual void Awake()
        {            
            DontDestroyOnLoad(transform.gameObject);
            _commonApplication = new T();
        }
        protected virtual void Update()
        {
            _commonApplication.TickUpdate();
        }
    }
}
