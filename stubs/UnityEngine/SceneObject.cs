// Stand-in for what a Unity scene or prefab file holds: a game object with its components and
// children. The player describes the root objects of its scenes with it, and a prefab resource
// is the same description in a plain JSON file (see Resources). Serialized references that such a
// file would fill get blank placeholders.
using System;
using System.Collections.Generic;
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
        /// Builds the hierarchy with its placeholders; nothing is awoken yet.
        /// </summary>
        internal GameObject Build(Transform parent)
        {
            GameObject root = BuildHierarchy(this, parent);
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
        /// Every serialized field of a UnityEngine.Object type that is still null gets a blank
        /// placeholder: a child game object holding a component of that type, or a blank asset.
        /// Lists and arrays stay empty; the placeholders get none.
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
                    Object placeholder = CreatePlaceholder(field.FieldType, field.Name, component.gameObject);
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
