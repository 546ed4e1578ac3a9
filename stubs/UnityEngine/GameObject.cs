// Stand-in for the Unity engine: GameObject, Component and the Transform hierarchy, with
// activation, AddComponent and the GetComponent family.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        /// <summary>Stands for a reference a scene file would fill: like an asset, it never wakes; its copies do.</summary>
        internal bool _placeholder;
        internal string _sceneName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _sceneName = Runtime.ActiveSceneName;
            Runtime.Register(this);
            AddComponentInternal(typeof(Transform), true);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)_components[0];

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        /// <summary>The scene of the object's root; objects kept with DontDestroyOnLoad are in "DontDestroyOnLoad".</summary>
        public SceneManagement.Scene scene
        {
            get
            {
                GameObject root = transform.root.gameObject;
                return new SceneManagement.Scene(root._dontDestroyOnLoad ? "DontDestroyOnLoad" : root._sceneName);
            }
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            if (value && activeInHierarchy)
            {
                Runtime.AwakeHierarchy(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, false);
        }

        internal Component AddComponentInternal(Type componentType, bool deferAwake)
        {
            if (componentType == typeof(Transform) && _components.Count > 0)
            {
                return _components[0];
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
                {
                    AddComponentInternal(required.m_Type0, deferAwake);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            if (component is RectTransform && _components[0] is Transform old && !(old is RectTransform) && _components.Count > 1)
            {
                // A RectTransform replaces the plain Transform, as in the engine.
                _components.Remove(component);
                ((RectTransform)component).TakeOver(old);
                _components[0] = component;
            }
            if (!deferAwake && activeInHierarchy)
            {
                Runtime.SendAwake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T found && !c._destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T found && !c._destroyed)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in transform._children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        internal void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents<T>());
            foreach (Transform child in transform._children)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // This stub checks the object and every ancestor whether active or not; Unity's
            // GetComponentInParent, by default, skips components on inactive objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.AllGameObjects())
            {
                // The whole name is compared here, so a name with '/' never matches; Unity treats
                // '/' as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal override void OnDestroyed()
        {
            // The transform is destroyed with the other components, so it is kept aside to
            // detach the object from its parent afterwards.
            Transform ownTransform = transform;
            foreach (Transform child in ownTransform._children.ToArray())
            {
                Runtime.DestroyNow(child.gameObject);
            }
            // Each behaviour hears OnDestroy while the object's other components are still there.
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Runtime.SendDestroy(mb);
                }
            }
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed)
                {
                    Runtime.DestroyNow(c);
                }
            }
            ownTransform._parent?._children.Remove(ownTransform);
            ownTransform._parent = null;
            Runtime.Unregister(this);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        internal override void OnDestroyed()
        {
            if (this is MonoBehaviour mb)
            {
                Runtime.SendDestroy(mb);
            }
            _gameObject?._components.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            if (newParent != null && gameObject.activeInHierarchy)
            {
                Runtime.AwakeHierarchy(gameObject);
            }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        /// <summary>World position: parents offset and scale their children (rotation is not applied).</summary>
        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>
        /// Only lossyScale and the position are applied here; Unity's TransformPoint also rotates
        /// the point by the world rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 local) => position + Vector3.Scale(lossyScale, local);

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 scale = lossyScale;
            Vector3 d = world - position;
            return new Vector3(scale.x == 0 ? 0 : d.x / scale.x, scale.y == 0 ? 0 : d.y / scale.y, scale.z == 0 ? 0 : d.z / scale.z);
        }

        internal void TakeOver(Transform old)
        {
            _parent = old._parent;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(old)] = this;
            }
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            old._destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin, offsetMax, anchoredPosition3D, anchoredPosition and sizeDelta are stored
        /// apart in this stub; in Unity setting one of them changes the others.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector3 anchoredPosition3D { get; set; }
        /// <summary>
        /// In this stub the rect comes from sizeDelta and pivot alone; in Unity anchors that lie
        /// apart add a share of the parent's size, so the two agree only when anchorMin equals
        /// anchorMax.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            Vector3 p = position;
            // The corners are the rect offset by the world position only, with no scale or
            // rotation; Unity maps them through the transform's full world matrix.
            fourCornersArray[0] = p + new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = p + new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = p + new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = p + new Vector3(r.xMax, r.yMin, 0);
        }
    }
}
