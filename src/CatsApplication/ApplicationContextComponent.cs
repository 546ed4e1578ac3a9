/*
 * Keeps one CatsApplication alive across scene loads and passes Unity's lifecycle callbacks to it.
 * The first component to wake claims the static RootBehaviour slot and creates the application;
 * any later copy destroys its own GameObject. Each frame Update ticks the application, focus and
 * pause changes are forwarded, and OnDestroy disposes it. Coroutines requested through
 * ICoroutineStarter run on this component.
 */
namespace DalleMex.CatsApplication
{
    using System.Collections;
    using UnityEngine;
    using Common;

    public class ApplicationContextComponent : MonoBehaviour, ICoroutineStarter
    {
        /// <summary>
        /// Stays set until ApplicationRestart.Restart clears it, so only one component creates an
        /// application while it is set.
        /// </summary>
        public static ApplicationContextComponent RootBehaviour = null;
        private CommonApplication _application = null;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);

            if (RootBehaviour == null)
            {
                RootBehaviour = this;

                _application = new CatsApplication();
            }
            else if (RootBehaviour != this)
            {
                // The duplicate's _application was never set, so its OnDestroy disposes nothing
                // and its Update returns at once.
                DestroyImmediate(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (_application != null)
            {
                (_application as CatsApplication).Dispose();
                _application = null;
            }
        }

        private void Update()
        {
            if (_application == null)
            {
                return;
            }

            _application.TickUpdate();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            CatsApplication application = _application as CatsApplication;

            if (application == null)
            {
                return;
            }

            application.OnApplicationFocus(hasFocus);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            CatsApplication application = _application as CatsApplication;

            if (application == null)
            {
                return;
            }

            application.OnApplicationPause(pauseStatus);
        }

        Coroutine ICoroutineStarter.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
    }
}
