/*
 * Downloads an asset bundle and its dependencies over HTTP with UnityWebRequest, inside a
 * coroutine run on the supplied MonoBehaviour, using Unity's cache keyed by each bundle's manifest
 * hash. The manifest bundle at _uri/_manifestName is fetched on the first request and kept in
 * _manifest. Each request then loads every dependency, loads the requested bundle, raises OnLoaded
 * with it and finally unloads the dependencies with Unload(false). A failed download or an invalid
 * hash raises OnError and ends that request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace DalleMex.AssetBundleLoader
{
				public class RemoteLoader : BaseLoader, IAssetBundleLoader
				{
								/// <summary>
								/// Stays null until a manifest download succeeds, so after a failed
								/// manifest request the next Load tries the download again.
								/// </summary>
								private AssetBundleManifest _manifest;

								private readonly MonoBehaviour _mono;

								private readonly string _uri;
								private readonly string _manifestName;

								public RemoteLoader(MonoBehaviour mono, string uri, string manifestName)
								{
												_mono = mono;
												_uri = uri;
												_manifestName = manifestName;
								}

								public void Load(string name)
								{
												_mono.StartCoroutine(LoadRemote(name, true));
								}

								IEnumerator LoadRemote(string name, bool checkManifest)
								{
												List<AssetBundle> assetBundleDependencies = new List<AssetBundle>();
												// Caching calls below need the cache system to be
												// initialized, so the coroutine waits frame by frame
												// until it is.
												while (!Caching.ready)
																yield return null;

												// The manifest is downloaded once and reused; the
												// dependencies are fetched for every name.
												if (checkManifest && _manifest == null)
												{
																string manifestUri = _uri + "/" + _manifestName;
																using (UnityWebRequest manifestRequest = UnityWebRequestAssetBundle.GetAssetBundle(manifestUri))
																{
																				yield return manifestRequest.SendWebRequest();
																				if (manifestRequest.isNetworkError || manifestRequest.isHttpError)
																				{
																								ErrorInvoke(manifestRequest.error, name);
																								yield break;
																				}

																				AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(manifestRequest);

																				_manifest = assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

																				assetBundle.Unload(false);
																}
												}

												if (_manifest != null)
												{
																string[] dependencies = _manifest.GetAllDependencies(name);

																foreach (string dependency in dependencies)
																{
																				Hash128 hash = _manifest.GetAssetBundleHash(dependency);
																				// When the current hash is not cached, older cached
																				// copies of this bundle are cleared, so the cache
																				// keeps only the version the manifest names.
																				if (!Caching.IsVersionCached(dependency, hash))
																								Caching.ClearAllCachedVersions(dependency);

																				string dependencyUri = _uri + "/" + dependency;
																				// Passing the hash makes Unity serve the cached copy
																				// of that version, or download and cache it; a crc
																				// of 0 skips the CRC check.
																				using (UnityWebRequest dependencyRequest = UnityWebRequestAssetBundle.GetAssetBundle(dependencyUri, hash, 0))
																				{
																								yield return dependencyRequest.SendWebRequest();
																								if (dependencyRequest.isNetworkError || dependencyRequest.isHttpError)
																								{
																												ErrorInvoke(dependencyRequest.error, name);
																												yield break;
																								}

																								AssetBundle assetBundleDependency = DownloadHandlerAssetBundle.GetContent(dependencyRequest);

																								// Dependencies stay loaded until the main bundle has
																								// been handed out, so references from its assets
																								// into them resolve.
																								assetBundleDependencies.Add(assetBundleDependency);
																				}
																}
												}

												if (_manifest != null)
												{
																Hash128 finalHash = _manifest.GetAssetBundleHash(name);

																// A name without a valid hash in the manifest is
																// reported as an error instead of being requested.
																if (!finalHash.isValid)
																{
																				ErrorInvoke("Invalid hash. Asset may be unavailable.", name);
																				yield break;
																}

																yield return ABFinalLoad(name, finalHash);

																foreach (AssetBundle assetBundleDependency in assetBundleDependencies)
																				assetBundleDependency.Unload(false);

																yield break;
												}
								}

								IEnumerator ABFinalLoad(string name, Hash128 hash)
								{
												if (!Caching.IsVersionCached(name, hash))
																Caching.ClearAllCachedVersions(name);

												string assetBundleUri = _uri + "/" + name;
												using (UnityWebRequest req = UnityWebRequestAssetBundle.GetAssetBundle(assetBundleUri, hash, 0))
												{
																yield return req.SendWebRequest();
																if (req.isNetworkError || req.isHttpError)
																{
																				ErrorInvoke(req.error, name);
																				yield break;
																}

																AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(req);

																// The bundle goes to subscribers, who decide when to
																// unload it; AssetBundleSerialLoader unloads it
																// right after raising its own event.
																LoadInvoke(assetBundle, name);
												}
								}
				}
}
