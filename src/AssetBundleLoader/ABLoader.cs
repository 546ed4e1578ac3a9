using DalleMex.AssetBundleLoader;
using UnityEngine;

namespace AssetBundleLoader
{
    public class ABLoader
    {
        private const string RemoteBaseServerUrl = "http://localhost:8000/AssetBundles/";

        private MonoBehaviour _monoBehaviour;
        private AssetBundleSerialLoader _poolLoader;
        private IAssetBundleLoader _streamLoader;
        private IAssetBundleLoader _remoteLoader;

        public ABLoader(MonoBehaviour monoBehaviour)
        {
            _monoBehaviour = monoBehaviour;

            string platform = string.Empty;

#if UNITY_IPHONE
		platform = "iOS";
#elif UNITY_ANDROID     
		platform = "Android";
#endif
            _streamLoader = new StreamLoader(string.Empty, platform);
            _remoteLoader = new RemoteLoader(_monoBehaviour, RemoteBaseServerUrl, platform);
            _poolLoader = new AssetBundleSerialLoader(_streamLoader);
            _poolLoader.OnLoaded += OnLoadedHandler;
            _poolLoader.Load("cat");
            _poolLoader.SetupLoader(_remoteLoader);
        }

        public void Load(string name)
        {
            _poolLoader.Load(name);
        }

        private void OnLoadedHandler(AssetBundle assetBundle, string name)
        {
        }
    }
}
