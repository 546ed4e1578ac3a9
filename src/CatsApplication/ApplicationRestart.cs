/*
 * Tears the application down for a restart: it disposes the load tracker and log, clears DOTween,
 * destroys the root GameObject, clears RootBehaviour so a new component can claim it, then reloads
 * scene 0.
 */
namespace DalleMex.CatsApplication
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public static class ApplicationRestart
    {
        public static void Restart()
        {
            LoadTimeTracker.Dispose();
            Log.Dispose();
            DOTween.Clear(false);

            GameObject gameObjectRoot = ApplicationContextComponent.RootBehaviour.gameObject;

            if (gameObjectRoot != null)
            {
                Object.Destroy(gameObjectRoot);
                ApplicationContextComponent.RootBehaviour = null;
            }

            SceneManager.LoadScene(0, LoadSceneMode.Single);
        }
    }
}
