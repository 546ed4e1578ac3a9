// Stand-in for what a Unity scene or prefab file holds: a game object with its components and
// children. The player describes the root objects of its scenes with it, and a prefab resource
// is the same description in a plain JSON file (see Resources). A serialized reference to a
// component type that the description holds is linked to it, as the scene file links it, and so
// are the lists and values the description names; the other references that such a file would
// fill get blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public sealed class SceneObject
    {
        public string Name;
        public bool Active = true;
        public Type[] Components = new Type[0];
        public SceneObject[] Children = new SceneObject[0];

        public SceneObject(string name, params Type[] components)
        {
            Name = name;
            Components = components;
        }

        public SceneObject WithChildren(params SceneObject[] children)
        {
            Children = children;
            return this;
        }

        /// <summary>
        /// A serialized list of prefabs that the scene file fills, on this object's components:
        /// every prefab in that Resources folder, by file name.
        /// </summary>
        public SceneObject WithPrefabs(string listField, string resourcesFolder)
        {
            _prefabLists.Add(new KeyValuePair<string, string>(listField, resourcesFolder));
            return this;
        }

        /// <summary>
        /// A serialized list that the scene file fills with objects of the scene: every component
        /// of the list's element type that the description holds.
        /// </summary>
        public SceneObject WithSceneList(string listField)
        {
            _sceneLists.Add(listField);
            return this;
        }

        /// <summary>A serialized value that the scene file sets on this object's components.</summary>
        public SceneObject WithValue(string field, object value)
        {
            _values.Add(new KeyValuePair<string, object>(field, value));
            return this;
        }

        private readonly List<KeyValuePair<string, object>> _values = new List<KeyValuePair<string, object>>();
        private readonly List<KeyValuePair<string, string>> _prefabLists = new List<KeyValuePair<string, string>>();
        private readonly List<string> _sceneLists = new List<string>();
        private static readonly List<KeyValuePair<GameObject, string>> _pendingSceneLists = new List<KeyValuePair<GameObject, string>>();

        /// <summary>
        /// Builds the hierarchy with its placeholders; nothing is awoken yet.
        /// </summary>
        internal GameObject Build(Transform parent)
        {
            // A prefab loaded while this hierarchy is built is built on its own, with its own lists.
            int firstList = _pendingSceneLists.Count;
            GameObject root = BuildHierarchy(this, parent);
            List<Component> components = new List<Component>();
            Collect(root, components);
            foreach (KeyValuePair<GameObject, string> list in _pendingSceneLists.GetRange(firstList, _pendingSceneLists.Count - firstList))
            {
                FillList(list.Key, list.Value, elementType => components.FindAll(elementType.IsInstanceOfType).ConvertAll(c => (Object)c));
            }
            _pendingSceneLists.RemoveRange(firstList, _pendingSceneLists.Count - firstList);
            FillPlaceholders(root);
            return root;
        }

        private static GameObject BuildHierarchy(SceneObject description, Transform parent)
        {
            GameObject go = new GameObject(description.Name);
            go._activeSelf = description.Active;
            foreach (Type type in description.Components)
            {
                go.AddComponentInternal(type, true);
            }
            foreach (KeyValuePair<string, object> value in description._values)
            {
                foreach (Component component in go._components)
                {
                    foreach (FieldInfo field in Cloner.SerializedFields(component.GetType()))
                    {
                        if (field.Name == value.Key)
                        {
                            field.SetValue(component, value.Value);
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, string> list in description._prefabLists)
            {
                string[] files = Directory.GetFiles(Path.Combine(Resources.Root, list.Value), "*.prefab");
                Array.Sort(files, StringComparer.Ordinal);
                FillList(go, list.Key, elementType => Array.ConvertAll(files, file => Resources.Load(list.Value + "/" + Path.GetFileNameWithoutExtension(file), elementType)));
            }
            foreach (string listField in description._sceneLists)
            {
                _pendingSceneLists.Add(new KeyValuePair<GameObject, string>(go, listField));
            }
            if (parent != null)
            {
                Attach(go.transform, parent);
            }
            foreach (SceneObject child in description.Children)
            {
                BuildHierarchy(child, go.transform);
            }
            return go;
        }

        /// <summary>
        /// Every serialized field of a UnityEngine.Object type that is still null gets the first
        /// other component of that type in the hierarchy (not a Transform), else a blank
        /// placeholder: a child game object holding a component of that type, or a blank asset.
        /// Lists and arrays that the description does not name stay empty.
        /// </summary>
        internal static void FillPlaceholders(GameObject root)
        {
            List<Component> components = new List<Component>();
            Collect(root, components);
            foreach (Component component in components)
            {
                if (component is Transform)
                {
                    continue;
                }
                FillEmptyValues(component);
                foreach (FieldInfo field in Cloner.SerializedFields(component.GetType()))
                {
                    if (!typeof(Object).IsAssignableFrom(field.FieldType) || !Object.IsNull(field.GetValue(component) as Object))
                    {
                        continue;
                    }
                    Object placeholder = components.Find(c => c != component && !(c is Transform) && field.FieldType.IsInstanceOfType(c))
                        ?? CreatePlaceholder(field.FieldType, field.Name, component.gameObject);
                    if (placeholder != null)
                    {
                        field.SetValue(component, placeholder);
                    }
                }
            }
        }

        /// <summary>The engine's deserializer leaves no list, array, string or serializable class null.</summary>
        private static void FillEmptyValues(Component component)
        {
            foreach (FieldInfo field in Cloner.SerializedFields(component.GetType()))
            {
                if (field.GetValue(component) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(component, EmptyValue(field.FieldType));
                }
            }
        }

        private static object EmptyValue(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            bool serializable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type.IsDefined(typeof(SerializableAttribute), false);
            return serializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Sets the serialized List&lt;T&gt; field of that name on the object's components.</summary>
        private static void FillList(GameObject go, string listField, Func<Type, IEnumerable<Object>> items)
        {
            foreach (Component component in go._components)
            {
                foreach (FieldInfo field in Cloner.SerializedFields(component.GetType()))
                {
                    if (field.Name == listField && field.FieldType.IsGenericType)
                    {
                        System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(field.FieldType);
                        foreach (Object item in items(field.FieldType.GetGenericArguments()[0]))
                        {
                            list.Add(item);
                        }
                        field.SetValue(component, list);
                    }
                }
            }
        }

        /// <summary>Parents without waking anything: the hierarchy wakes as a whole once built.</summary>
        private static void Attach(Transform child, Transform parent)
        {
            child._parent = parent;
            parent._children.Add(child);
        }

        private static void Collect(GameObject go, List<Component> components)
        {
            components.AddRange(go._components);
            foreach (Transform child in go.transform._children.ToArray())
            {
                Collect(child.gameObject, components);
            }
        }

        /// <summary>
        /// The component placeholders being built: a placeholder gets placeholders of its own, but
        /// none of a type it is already inside.
        /// </summary>
        private static readonly HashSet<Type> _building = new HashSet<Type>();

        private static Object CreatePlaceholder(Type type, string name, GameObject owner)
        {
            if (type.IsAbstract || type.ContainsGenericParameters)
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = new GameObject(name) { _placeholder = true };
                Attach(child.transform, owner.transform);
                if (type == typeof(GameObject))
                {
                    return child;
                }
                Component placeholder = child.AddComponentInternal(type, true);
                FillEmptyValues(placeholder);
                if (_building.Add(type))
                {
                    foreach (FieldInfo field in Cloner.SerializedFields(type))
                    {
                        if (typeof(Object).IsAssignableFrom(field.FieldType) && Object.IsNull(field.GetValue(placeholder) as Object) && !_building.Contains(field.FieldType))
                        {
                            field.SetValue(placeholder, CreatePlaceholder(field.FieldType, field.Name, child));
                        }
                    }
                    _building.Remove(type);
                }
                return placeholder;
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
