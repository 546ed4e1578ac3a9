using System;
using UnityEngine;

namespace DalleMex.AssetBundleLoader
{
    public delegate void LoadedDelegate(AssetBundle assetBundle, string name);

    public delegate void ErrorDelegate(string message, string name);

    /// <summary>
    /// Loads bundles by name and reports each one through OnLoaded or OnError.
    /// </summary>
    public interface IAssetBundleLoader : IDisposable
    {
        event LoadedDelegate OnLoaded;

        event ErrorDelegate OnError;

        void Load(string name);
    }
}
