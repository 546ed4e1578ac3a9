/*
 * Queues asset bundle names and passes them one at a time to an IAssetBundleLoader, so this class
 * has at most one request in flight. A name stays in _listOfNames from Load until the loader
 * reports it loaded or failed. Either outcome forwards the loader's event to this class's
 * subscribers, drops the name and starts the next queued one. After each OnLoaded the bundle is
 * unloaded with Unload(false), so subscribers must take what they need from it inside the
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DalleMex.AssetBundleLoader
{
                public class AssetBundleSerialLoader
                {
                                private class AssetValue
                                {
                                                public int Count;
                                                public AssetBundle AssetBundle;
                                }

                                private IAssetBundleLoader _loader;
                                /// <summary>
                                /// Pending names in arrival order. Index 0 is the name currently
                                /// handed to the loader, and a name appears at most once because
                                /// Load ignores duplicates.
                                /// </summary>
                                private List<string> _listOfNames = new List<string>();

                                public event LoadedDelegate OnLoaded;
                                public event ErrorDelegate OnError;

                                public AssetBundleSerialLoader(IAssetBundleLoader loader)
                                {
                                                SetupLoader(loader);
                                }

                                /// <summary>
                                /// Replaces the loader, disposing the old one first. For
                                /// BaseLoader-derived loaders that detaches every handler,
                                /// including the two added here, so late results from the old
                                /// loader no longer reach this queue. The queued names are kept.
                                /// </summary>
                                public void SetupLoader(IAssetBundleLoader loader)
                                {
                                                if (_loader != null)
                                                {
                                                                _loader.Dispose();
                                                }

                                                _loader = loader;
                                                _loader.OnError += (error, name) => { OnErrorHandler(error, name); };
                                                _loader.OnLoaded += (bundle, name) => { OnLoadedHandler(bundle, name); };
                                }

                                void OnErrorHandler(string error, string name)
                                {
                                                if (OnError != null)
                                                                OnError(error, name);
                                                _listOfNames.Remove(name);
                                                ContinueLoading();
                                }

                                void OnLoadedHandler(AssetBundle assetBundle, string name)
                                {
                                                if (OnLoaded != null)
                                                                OnLoaded(assetBundle, name);
                                                // Unload(false) releases the bundle's file data but
                                                // leaves assets already loaded from it alive, so
                                                // objects a subscriber pulled out in the callback
                                                // stay usable.
                                                assetBundle.Unload(false);

                                                _listOfNames.Remove(name);

                                                ContinueLoading();
                                }

                                private void ContinueLoading()
                                {
                                                if (_listOfNames.Count > 0)
                                                {
                                                                string pop = _listOfNames[0];
                                                                LoadAssetBundle(pop, false);
                                                }
                                }

                                public void Load(string name)
                                {
                                                LoadAssetBundle(name, true);
                                }

                                /// <summary>
                                /// fromLoad is true for a new request and false when advancing the
                                /// queue. Example: Load("a"), Load("b"), Load("a") leaves [a, b].
                                /// Only the first call starts the loader, because the count is 1
                                /// there; the third call is ignored; b starts from ContinueLoading
                                /// once a finishes. With a loader that finishes synchronously, such
                                /// as StreamLoader, the name is already removed again before Load
                                /// returns.
                                /// </summary>
                                private void LoadAssetBundle(string name, bool fromLoad)
                                {
                                                if (_listOfNames.Contains(name) && fromLoad)
                                                                return;

                                                if (fromLoad)
                                                                _listOfNames.Add(name);

                                                if (_listOfNames.Count == 1 || !fromLoad)
                                                                _loader.Load(name);
                                }

                                /// <summary>
                                /// Drops the pending names. When the loader is kept, a request
                                /// already handed to it still reports through the events, and its
                                /// Remove then finds nothing.
                                /// </summary>
                                public void Clear(bool disposeLoader = true)
                                {
                                                _listOfNames.Clear();
                                                if (disposeLoader)
                                                                _loader.Dispose();
                                }
                }
}
