/*
 * Keeps one ModuleContext per concrete type and ticks those that implement IUnityUpdateContext.
 * Adding a context first stores it in the static slot of PixelUnityBehavior<T>, then injects this
 * application, which runs the context's Init. Construction also adds a process-wide server
 * certificate check to ServicePointManager.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DalleMex.Common
{
    public abstract class CommonApplication : IUnityUpdateContext
    {
        private readonly Dictionary<Type, ModuleContext> _contextMap;

        protected CommonApplication()
        {
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidationCallback;

            _contextMap = new Dictionary<Type, ModuleContext>();
        }

        public T AddContext<T>() where T : ModuleContext, new()
        {
            T context = new T();
            // The static slot is set before Inject triggers Init, so behaviors of type T already
            // see this context while it initializes.
            PixelUnityBehavior<T>.Inject(context);
            context.Inject(this);

            // Because this is an indexer assignment, a second AddContext for the same T replaces
            // the stored context without calling Dispose on the earlier one.
            _contextMap[typeof(T)] = context;

            return context;
        }

        public T GetContext<T>() where T : ModuleContext
        {
            // Throws KeyNotFoundException when no context of type T was added; the key is
            // typeof(T), so the cast succeeds for any stored entry.
            return _contextMap[typeof(T)] as T;
        }

        public void DisposeContext<T>() where T : ModuleContext
        {
            var key = typeof(T);
            if (_contextMap.ContainsKey(key))
            {
                _contextMap[key].Dispose();
                _contextMap.Remove(key);
            }
        }

        public void TickUpdate()
        {
            // Adding or disposing a context from inside a tick changes the dictionary during
            // enumeration, and the enumerator then throws.
            foreach (var context in _contextMap.Values)
            {
                var updateContext = context as IUnityUpdateContext;
                if (updateContext != null)
                {
                    updateContext.TickUpdate();
                }
            }
        }

        private bool RemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            bool isOk = true;
            // A name mismatch or a missing certificate rejects at once. Any other error falls
            // through to the chain check below, and no error at all returns true.
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
            {
                return false;
            }
            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    // Each status other than RevocationStatusUnknown rebuilds the chain with
                    // online revocation checks over the whole chain and a one-minute URL timeout.
                    // A chain whose only statuses are unknown revocation leaves isOk true.
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool chainIsValid = chain.Build((X509Certificate2) certificate);
                        {
                            if (!chainIsValid)
                            {
                                isOk = false;
                            }
                        }
                    }
                }
            }

            return isOk;
        }
    }
}
