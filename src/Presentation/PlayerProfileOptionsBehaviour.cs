/*
 * Fills the options panel with the player id and game version once the game context is ready. It
 * opens the support, terms and privacy pages through Application.OpenURL.
 */
using DalleMex.Common;
using DalleMex.GameSettings;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
  public class PlayerProfileOptionsBehaviour : Behaviour
  {
    [SerializeField] public TextMeshProUGUI PlayerId;

    [SerializeField] public TextMeshProUGUI VersionText;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();
      PlayerId.text = GameContext.PlayerModelReadOnly.GetPlayerId().ToString();
      VersionText.text = GameContext.GameSettings.Version;
    }

    public void OnSupportClicked()
    {
      // The support address comes from game settings; the terms and privacy addresses are fixed in
      // code.
      Application.OpenURL(GameSettings.GameSettings.SupportUrl);
    }

    public void OnTermsClicked()
    {
      Application.OpenURL("https://portal.example/en/eula");
    }

    public void OnPrivacyClicked()
    {
      Application.OpenURL("https://portal.example/en/privacy");
    }
  }
}
