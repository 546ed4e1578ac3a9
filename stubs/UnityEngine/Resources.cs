// Stand-in for the Unity engine's Resources: reads the game's Resources folder as copied beside
// the player. A TextAsset comes from a .txt, .json or .bytes file, a ScriptableObject from a .json
// file by JsonUtility's rules, a prefab from a .prefab file (JSON: name, active, components as
// full type names, children), and a Sprite, Material or other art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>The Resources folder; the player copies it beside itself.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Keyed by the folder too: a test that points Root elsewhere gets that build's assets.
            string key = Root + "|" + systemTypeInstance.FullName + "|" + path;
            if (_loaded.TryGetValue(key, out Object cached) && !Object.IsNull(cached))
            {
                return cached;
            }
            Object asset = LoadUncached(path, systemTypeInstance);
            if (asset != null)
            {
                _loaded[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest(Load(path, type));
            // As in the engine, the request is done on a later frame, never on the call itself.
            Action complete = null;
            complete = () =>
            {
                Runtime.FrameStarting -= complete;
                request.Complete();
            };
            Runtime.FrameStarting += complete;
            return request;
        }

        private static Object LoadUncached(string path, Type type)
        {
            string basePath = Path.Combine(Root, path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                string prefabFile = basePath + ".prefab";
                if (File.Exists(prefabFile))
                {
                    GameObject prefab = LoadPrefab(prefabFile);
                    return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string textFile = Find(basePath, TextExtensions);
                return textFile == null ? null : new TextAsset(File.ReadAllBytes(textFile));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string jsonFile = Find(basePath, ".json");
                if (jsonFile == null)
                {
                    return null;
                }
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(jsonFile), asset);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            if (type.IsAbstract)
            {
                return null;
            }
            // Art is not shipped with the stand-in: a blank asset of the asked type.
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = Path.GetFileName(path);
            return art;
        }

        private static string Find(string basePath, params string[] extensions)
        {
            foreach (string extension in extensions)
            {
                if (File.Exists(basePath + extension))
                {
                    return basePath + extension;
                }
            }
            return null;
        }

        /// <summary>
        /// A prefab is an asset, not a live object: it is built, given its placeholders and taken
        /// out of the running objects, so only its copies (Instantiate) wake up.
        /// </summary>
        private static GameObject LoadPrefab(string file)
        {
            SceneObject description = ReadDescription(JObject.Parse(File.ReadAllText(file)));
            GameObject prefab = description.Build(null);
            Retire(prefab);
            return prefab;
        }

        private static SceneObject ReadDescription(JObject json)
        {
            List<Type> components = new List<Type>();
            foreach (JToken name in (JArray)json["components"] ?? new JArray())
            {
                components.Add(FindType((string)name));
            }
            SceneObject description = new SceneObject((string)json["name"] ?? "Prefab", components.ToArray());
            description.Active = json["active"] == null || (bool)json["active"];
            List<SceneObject> children = new List<SceneObject>();
            foreach (JToken child in (JArray)json["children"] ?? new JArray())
            {
                children.Add(ReadDescription((JObject)child));
            }
            description.Children = children.ToArray();
            return description;
        }

        private static Type FindType(string name)
        {
            Type type = Type.GetType(name);
            if (type != null)
            {
                return type;
            }
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new UnityException("Unknown component type in prefab: " + name);
        }

        private static void Retire(GameObject go)
        {
            Runtime.Unregister(go);
            foreach (Transform child in go.transform._children)
            {
                Retire(child.gameObject);
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
        }

        public Object asset => _asset;
    }
}
