// Stand-in for the Unity engine's scene management. No scene files exist: loading a scene makes
// an empty scene holding only the root objects that the player registered for that name (none
// for a name it did not register). Loads
// and unloads happen at the start of the next frame; an async load waits at 0.9 while scene
// activation is not allowed, then completes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name => _name;

        public bool isLoaded => _name != null && SceneManager.IsLoaded(_name);

        /// <summary>
        /// A scene counts as valid here only if its name was registered, so a loaded but
        /// unregistered scene is invalid; in Unity a loaded scene is always valid.
        /// </summary>
        public bool IsValid() => _name != null && SceneManager.IndexOf(_name) >= 0;

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Runtime.AllGameObjects())
            {
                if (go._sceneName == _name && go.transform.parent == null && !go._dontDestroyOnLoad)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        private sealed class SceneOperation : AsyncOperation
        {
            internal string SceneName;
            internal LoadSceneMode Mode;
            internal bool Unload;
        }

        private static readonly List<KeyValuePair<string, SceneObject[]>> _registered = new List<KeyValuePair<string, SceneObject[]>>();
        private static readonly List<string> _loaded = new List<string>();
        private static readonly List<SceneOperation> _pending = new List<SceneOperation>();
        private static string _active;

        static SceneManager()
        {
            Runtime.FrameStarting += ProcessPending;
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// The player's part: the root objects of a scene, in build order (the first one
        /// registered is scene 0).
        /// </summary>
        public static void RegisterScene(string sceneName, params SceneObject[] roots)
        {
            _registered.RemoveAll(pair => pair.Key == sceneName);
            _registered.Add(new KeyValuePair<string, SceneObject[]>(sceneName, roots));
        }

        internal static int IndexOf(string sceneName) => _registered.FindIndex(pair => pair.Key == sceneName);

        internal static bool IsLoaded(string sceneName) => _loaded.Contains(sceneName);

        public static Scene GetActiveScene() => new Scene(_active);

        public static Scene GetSceneByName(string name) => _loaded.Contains(name) ? new Scene(name) : default(Scene);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Scene previous = GetActiveScene();
            _active = scene.name;
            Runtime.ActiveSceneName = _active;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(NameAt(sceneBuildIndex), mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Queue(sceneName, mode, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(sceneName, mode, false);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Queue(sceneName, LoadSceneMode.Additive, true);
        }

        private static string NameAt(int index)
        {
            if (index < 0 || index >= _registered.Count)
            {
                throw new ArgumentException("Scene with build index " + index + " is not registered.");
            }
            return _registered[index].Key;
        }

        private static SceneOperation Queue(string sceneName, LoadSceneMode mode, bool unload)
        {
            SceneOperation operation = new SceneOperation { SceneName = sceneName, Mode = mode, Unload = unload };
            _pending.Add(operation);
            return operation;
        }

        /// <summary>Runs the queued loads in order; one still waiting for activation holds back the rest.</summary>
        private static void ProcessPending()
        {
            while (_pending.Count > 0)
            {
                SceneOperation operation = _pending[0];
                if (!operation.Unload && !operation.allowSceneActivation)
                {
                    operation._progress = 0.9f;
                    return;
                }
                _pending.RemoveAt(0);
                if (operation.Unload)
                {
                    Unload(operation.SceneName);
                }
                else
                {
                    Load(operation.SceneName, operation.Mode);
                }
                operation.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (string loaded in _loaded.ToArray())
                {
                    Unload(loaded);
                }
            }
            string previousActive = _active;
            _loaded.Add(sceneName);
            Runtime.ActiveSceneName = sceneName;
            List<GameObject> roots = new List<GameObject>();
            // A name that was never registered loads here as an empty scene. Unity would fail to
            // load a scene that is not in the build.
            int index = IndexOf(sceneName);
            foreach (SceneObject description in index < 0 ? new SceneObject[0] : _registered[index].Value)
            {
                roots.Add(description.Build(null));
            }
            if (mode == LoadSceneMode.Single || previousActive == null)
            {
                _active = sceneName;
            }
            Runtime.ActiveSceneName = _active;
            foreach (GameObject root in roots)
            {
                Runtime.AwakeHierarchy(root);
            }
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        private static void Unload(string sceneName)
        {
            // Unloading a scene that is not loaded just completes here. Unity's UnloadSceneAsync
            // returns null for such a scene.
            if (!_loaded.Remove(sceneName))
            {
                return;
            }
            foreach (GameObject root in new Scene(sceneName).GetRootGameObjects())
            {
                Runtime.DestroyNow(root);
            }
            if (_active == sceneName)
            {
                // Unity refuses to unload the last loaded scene. Here it can be unloaded, leaving
                // no active scene and ActiveSceneName empty.
                _active = _loaded.Count > 0 ? _loaded[0] : null;
                Runtime.ActiveSceneName = _active ?? string.Empty;
            }
            sceneUnloaded?.Invoke(new Scene(sceneName));
        }
    }
}
