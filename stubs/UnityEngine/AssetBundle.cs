// Stand-in for the Unity engine's asset bundles. A bundle here is a plain file: the manifest bundle
// holds JSON ({"bundle": {"Hash": "...", "Dependencies": ["..."]}}); any other bundle hands out blank
// assets of the asked type under the asked name.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private byte[] _data;

        internal static AssetBundle FromBytes(byte[] data, string path)
        {
            return new AssetBundle { _data = data ?? new byte[0], name = System.IO.Path.GetFileName(path) };
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? FromBytes(File.ReadAllBytes(path), path) : null;
        }

        public T LoadAsset<T>(string assetName) where T : Object
        {
            if (typeof(T) == typeof(AssetBundleManifest))
            {
                return (T)(Object)AssetBundleManifest.Parse(System.Text.Encoding.UTF8.GetString(_data));
            }
            // Any name gives a new blank asset of type T here, whereas Unity returns null for a
            // name the bundle does not hold.
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = assetName;
            return asset;
        }

        /// <summary>
        /// The body is empty here; Unity frees the bundle and, with true, also destroys the assets
        /// loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleManifest : Object
    {
        private sealed class Entry
        {
            public string Hash = string.Empty;
            public string[] Dependencies = new string[0];
        }

        private Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();

        internal static AssetBundleManifest Parse(string json)
        {
            var manifest = new AssetBundleManifest();
            manifest._entries = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(json) ?? manifest._entries;
            return manifest;
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return _entries.TryGetValue(assetBundleName, out Entry e) ? e.Dependencies : new string[0];
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return _entries.TryGetValue(assetBundleName, out Entry e) ? Hash128.Parse(e.Hash) : new Hash128();
        }
    }

    public struct Hash128
    {
        private string _value;

        public static Hash128 Parse(string hashString)
        {
            return new Hash128 { _value = hashString };
        }

        public bool isValid => !string.IsNullOrEmpty(_value);

        public override string ToString() => _value ?? string.Empty;
    }

    /// <summary>The download cache: remembers which version of each bundle was fetched.</summary>
    public static class Caching
    {
        private static readonly Dictionary<string, string> _versions = new Dictionary<string, string>();

        public static bool ready => true;

        public static bool IsVersionCached(string assetBundleName, Hash128 hash)
        {
            return _versions.TryGetValue(assetBundleName, out string v) && v == hash.ToString();
        }

        public static bool ClearAllCachedVersions(string assetBundleName)
        {
            return _versions.Remove(assetBundleName);
        }

        internal static void Remember(string assetBundleName, Hash128 hash)
        {
            _versions[assetBundleName] = hash.ToString();
        }
    }
}
