using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Loads one scene additively. LoadedEvent fires once the scene has loaded (found by Tick
    /// while activation is held back, or on completion), DoneEvent once it is active; the done
    /// event comes from the load itself, so it also fires for a loader that nobody ticks.
    /// </summary>
    public class SceneLoader
    {
        public event Action<SceneLoader> LoadedEvent;
        public event Action<SceneLoader> DoneEvent;

        private AsyncOperation _operation;
        private bool _loadedRaised;
        private int _priority;

        public string SceneName { get; private set; }

        public int Priority
        {
            get { return _priority; }
            set
            {
                _priority = value;
                if (_operation != null)
                {
                    _operation.priority = value;
                }
            }
        }

        public void Load(string sceneName, bool allowSceneActivation)
        {
            SceneName = sceneName;
            _operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            _operation.allowSceneActivation = allowSceneActivation;
            _operation.priority = _priority;
            _operation.completed += OnCompleted;
        }

        /// <summary>
        /// Loads without an operation to wait on; both events fire before this returns.
        /// </summary>
        public void LoadBlocking(string sceneName)
        {
            SceneName = sceneName;
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            RaiseLoaded();
            DoneEvent?.Invoke(this);
        }

        public void Tick()
        {
            // An async load waits at 0.9 until its activation is allowed.
            if (_operation != null && _operation.progress >= 0.9f)
            {
                RaiseLoaded();
            }
        }

        private void OnCompleted(AsyncOperation operation)
        {
            operation.completed -= OnCompleted;
            RaiseLoaded();
            DoneEvent?.Invoke(this);
        }

        private void RaiseLoaded()
        {
            if (_loadedRaised)
            {
                return;
            }
            _loadedRaised = true;
            LoadedEvent?.Invoke(this);
        }
    }
}
