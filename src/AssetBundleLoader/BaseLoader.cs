/*
 * Shared event plumbing for asset bundle loaders. Subclasses report results through LoadInvoke and
 * ErrorInvoke, which raise OnLoaded and OnError only when someone is subscribed, and Dispose
 * detaches every subscriber.
 */
using System;
using UnityEngine;

namespace DalleMex.AssetBundleLoader
{
                public class BaseLoader : IDisposable
                {
                                public event LoadedDelegate OnLoaded;
                                public event ErrorDelegate OnError;

                                protected void LoadInvoke(AssetBundle assetBundle, string name)
                                {
                                                if (OnLoaded != null)
                                                                OnLoaded(assetBundle, name);
                                }

                                protected void ErrorInvoke(string message, string name)
                                {
                                                if (OnError != null)
                                                                OnError(message, name);
                                }

                                /// <summary>
                                /// Removes every delegate from each event's invocation list. After
                                /// Dispose both events are null, so later LoadInvoke or ErrorInvoke
                                /// calls, for example from a coroutine still running, reach nobody.
                                /// The loader itself can still take new subscriptions.
                                /// </summary>
                                public void Dispose()
                                {
                                                // The invocation list is copied into an array first,
                                                // so removing delegates from the event does not
                                                // disturb the loop over them.
                                                Delegate[] onLoaded = OnLoaded != null ? OnLoaded.GetInvocationList() : new Delegate[0];

                                                foreach (Delegate t in onLoaded)
                                                {
                                                                if (t != null)
                                                                {
                                                                                OnLoaded -= (LoadedDelegate)t;
                                                                }
                                                }

                                                Delegate[] onError = OnError != null ? OnError.GetInvocationList() : new Delegate[0];

                                                foreach (Delegate t in onError)
                                                {
                                                                if (t != null)
                                                                {
                                                                                OnError -= (ErrorDelegate)t;
                                                                }
                                                }
                                }
                }
}
