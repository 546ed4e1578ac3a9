/*
 * Loads an asset bundle and its dependencies synchronously from files under
 * Application.streamingAssetsPath/_streamAssetPath, so OnLoaded or OnError is raised before Load
 * returns. Each call reads the manifest bundle afresh, loads every dependency and then the
 * requested bundle. The dependencies are unloaded with Unload(false) only after the OnLoaded
 * subscribers have run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.AssetBundleLoader
{
                public class StreamLoader : BaseLoader, IAssetBundleLoader
                {
                                private readonly string _manifestName;
                                private string _streamAssetPath;

                                public StreamLoader(string streamAssetPath, string manifestName)
                                {
                                                _streamAssetPath = streamAssetPath;
                                                _manifestName = manifestName;
                                }

                                public void Load(string name)
                                {
                                                LoadFromStream(name);
                                }

                                void LoadFromStream(string name)
                                {
                                                List<AssetBundle> assetBundleDependencies = new List<AssetBundle>();

                                                string manifestPath = System.IO.Path.Combine(Application.streamingAssetsPath, _streamAssetPath, _manifestName);
                                                AssetBundle assetBundleManifest = AssetBundle.LoadFromFile(manifestPath);
                                                // The manifest asset is taken out before its bundle
                                                // is unloaded; Unload(false) keeps loaded assets
                                                // alive, so manifest stays usable below.
                                                AssetBundleManifest manifest = assetBundleManifest.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                                                assetBundleManifest.Unload(false);

                                                string[] dependencies = manifest.GetAllDependencies(name);
                                                // Each dependency file is checked and loaded before
                                                // the main bundle is touched. A missing one raises
                                                // OnError and ends the request without loading the
                                                // main bundle.
                                                foreach (string dependency in dependencies)
                                                {
                                                                string dependencyPath = System.IO.Path.Combine(Application.streamingAssetsPath, _streamAssetPath, dependency);
                                                                if (!System.IO.File.Exists(dependencyPath))
                                                                {
                                                                                ErrorInvoke("AssetBundle dependency " + dependencyPath + " not found!", name);
                                                                                return;
                                                                }

                                                                // Dependencies must be loaded before assets of the
                                                                // main bundle are, so references into them resolve.
                                                                assetBundleDependencies.Add(AssetBundle.LoadFromFile(dependencyPath));
                                                }

                                                // The requested bundle uses the same folder as its
                                                // dependencies; a missing file is reported through
                                                // OnError with its full path.
                                                string path = System.IO.Path.Combine(Application.streamingAssetsPath, _streamAssetPath, name);
                                                if (!System.IO.File.Exists(path))
                                                {
                                                                ErrorInvoke("AssetBundle " + path + " not found!", name);
                                                                return;
                                                }

                                                AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
                                                LoadInvoke(assetBundle, name);

                                                // Runs after LoadInvoke returns, so subscribers
                                                // still see the dependencies loaded while they take
                                                // assets from the main bundle.
                                                foreach (AssetBundle assetBundleDependency in assetBundleDependencies)
                                                                assetBundleDependency.Unload(false);
                                }
                }
}
