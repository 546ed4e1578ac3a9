/*
 * Fills the version, environment preset and player id labels on Awake, then rewrites the player id
 * label on the first successful login.
 */
using static DalleMex.Preloader.LoginToBackend;
using TMPro;

namespace DalleMex.Presentation
{
    public class VersionBehaviour : Behaviour
    {
		public TextMeshProUGUI VersionText;
		public TextMeshProUGUI PlayerIdText;
		public TextMeshProUGUI EnvironmentText;
		
		private void Awake()
		{
			PlayerIdText.text = "pid: " + PresentationContext.MainContext.Session.playerId;
			VersionText.text = "v. " + PresentationContext.MainContext.GameSettings.Version;
			EnvironmentText.text = PresentationContext.MainContext.GameSettings.Preset.ToString();
			PresentationContext.MainContext.EventAggregator.RegisterOnce<LoginSuccessfulEvent>(OnConnectingSuccessful);
		}

		private void OnConnectingSuccessful(LoginSuccessfulEvent evt)
		{
			// Only a positive id replaces the label; otherwise the text from Awake stays.
			if (PresentationContext.MainContext.Session.playerId > 0)
			{
				PlayerIdText.text = "pid: " + PresentationContext.MainContext.Session.playerId;
			}
		}
    }
}
