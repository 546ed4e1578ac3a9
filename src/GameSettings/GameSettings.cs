/*
 * Holds app configuration as a ScriptableObject asset, and GameSettingsLoader loads one such asset
 * per Preset from Resources/Presets. The Header attributes group the fields under those captions
 * in the inspector. FormerlySerializedAs lets values saved under the old field name Environment
 * load into Preset.
 */
using DalleMex.Libraries.Logging;
using UnityEngine;
using UnityEngine.Serialization;

namespace DalleMex.GameSettings
{
	public class GameSettings : ScriptableObject
	{
		/// <summary>
		/// Static, so Unity does not serialize it with the asset. It must be set from code and is
		/// shared by all GameSettings instances.
		/// </summary>
		public static string SupportUrl;
		
		[Header("App Settings")]
		[FormerlySerializedAs("Environment")]
		public Preset Preset;
		
		public string Version;
		public string ProjectId;
		public string ProductName;
		public string KeyStorePath;
		public string KeyAliasName;
		public string ApplicationIdentifier;
        public string Store;
		public string StoreUrl;
		public string ApiUrls;
		public string DefinitionsUrl;

		[Header("Error log")]
		public string ErrorLogUrl;
		public LogLevel ErrorLogLevel;
		
		[Header("Google")]
		public string GCMProjectNumber;
		public string GoogleClientID;
		
		[Header("Login")]
		public LoginType LoginType;
		
		[Header("AppsFlyer")]
		public bool AppsFlyerEnabled;
		public string AppFlyerKey;

		[Header("Facebook SDK")]
		public bool FacebookSDKEnabled;

		[Header("Game or Tool?")]
		public bool Game;
		
		public bool GameTest;
		public bool FightTest;
		public bool Bot;
		public bool AI;
		public bool Server;
		public bool VisualServer;
		public bool AnimationViewer;
		
		[Header("Game Settings")]
		public bool SkipSplash;
		public bool DisableCampaign;
		
		public bool OnlineDefinitions;
		public bool OfflineDefinitions;
		public bool FileDefinitions;
		
		public bool OnlineGame;
		
		public bool EnabledSkipAds;
		public bool EnabledLogging;
		public bool EnabledUnityLogger;

		public bool ForzeZeroSeed;
		public bool SafeDoTween;
		
		[Header("Google Definitions")]
		public string ServiceGoogle;
		public string SpreadSheetGoogle;
		public string PasswordGoogle;
		public int MaxWaitTimeGoogle;
		
		[Header("Editor Settings")]
		public bool CanBuildInBuilder;
	}
}
