// Stand-in for the Unity engine's player loop: keeps the live objects, sends the messages that the
// engine finds by name (Awake, Start, FixedUpdate, Update, LateUpdate, OnDestroy,
// OnApplicationPause, OnApplicationFocus), steps coroutines and ends destroyed objects at the end
// of each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike the engine, which runs frames on its own clock, this loop advances only when Step is
    /// called with a deltaTime. One Step runs the queued frame work, then the pending Starts, then
    /// one FixedUpdate for each whole fixed step that fits in the scaled time, then Update, the
    /// coroutine steps, LateUpdate and the destroys that are due. A coroutine started by
    /// StartCoroutine, or by a message that returns an IEnumerator, takes its first step at once,
    /// inside that call.
    /// </summary>
    public static class Runtime
    {
        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static float _fixedTimeLeft;

        /// <summary>Work of the engine's own systems (scene loads, tweens), done at the start of each frame.</summary>
        internal static event Action FrameStarting;

        /// <summary>Name of the scene that new game objects join.</summary>
        public static string ActiveSceneName { get; set; } = string.Empty;

        internal static void Register(GameObject go) => _gameObjects.Add(go);

        internal static void Unregister(GameObject go) => _gameObjects.Remove(go);

        internal static IEnumerable<GameObject> AllGameObjects() => _gameObjects.ToArray();

        /// <summary>The most derived declaration of a message, private ones too.</summary>
        private static MethodInfo FindMessage(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (_methods.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _methods[key] = found;
            return found;
        }

        internal static void Invoke(MonoBehaviour behaviour, string name, object argument)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void SendAwake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour._awoken && !behaviour._destroyed && !component.gameObject._placeholder)
            {
                behaviour._awoken = true;
                _behaviours.Add(behaviour);
                Invoke(behaviour, "Awake", null);
            }
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                SendAwake(c);
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        internal static void SendDestroy(MonoBehaviour behaviour)
        {
            if (_behaviours.Remove(behaviour))
            {
                Invoke(behaviour, "OnDestroy", null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            RunCoroutine(coroutine);
            return coroutine;
        }

        private static void RunCoroutine(Coroutine coroutine)
        {
            try
            {
                coroutine.Step();
            }
            catch (Exception e)
            {
                coroutine.Stop();
                Debug.LogException(e);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            obj.OnDestroyed();
            obj._destroyed = true;
        }

        private static bool Runs(MonoBehaviour b) => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>One frame of the player loop: Start, FixedUpdate, Update, coroutines, LateUpdate, then the destroys due.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            // As with the messages, an exception from a callback is logged and the frame goes on.
            foreach (Action work in FrameStarting?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b._started && Runs(b))
                {
                    b._started = true;
                    Invoke(b, "Start", null);
                }
            }
            // FixedUpdate runs once for each whole fixed step of scaled time that has passed.
            for (_fixedTimeLeft += Time.deltaTime; _fixedTimeLeft >= Time.fixedDeltaTime; _fixedTimeLeft -= Time.fixedDeltaTime)
            {
                foreach (MonoBehaviour b in behaviours)
                {
                    if (b._started && Runs(b))
                    {
                        Invoke(b, "FixedUpdate", null);
                    }
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b._started && Runs(b))
                {
                    Invoke(b, "Update", null);
                }
            }
            foreach (Coroutine c in _coroutines.ToArray())
            {
                RunCoroutine(c);
            }
            _coroutines.RemoveAll(c => c.Done);
            foreach (MonoBehaviour b in behaviours)
            {
                if (b._started && Runs(b))
                {
                    Invoke(b, "LateUpdate", null);
                }
            }
            EndOfFrame();
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> pending in _pendingDestroy.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    _pendingDestroy.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        /// <summary>Sends a message with one argument (OnApplicationPause, OnApplicationFocus) to every live behaviour.</summary>
        public static void Broadcast(string message, object argument)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (Runs(b))
                {
                    Invoke(b, message, argument);
                }
            }
        }
    }
}
