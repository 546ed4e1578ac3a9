/*
 * Shows one recommended guild as a row in a scroll list. SetGuildData stores the guild and fills
 * the name, member count, level and description. Clicking the row publishes GuildClickedEvent with
 * the stored guild, leaving what happens next to whoever listens.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using TMPro;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour that is responsible for an recommended guild element within a scroll view.
  /// </summary>
  public class RecommendedGuildBehaviour : Behaviour
  {
    /// <summary>
    /// Holds whatever SetGuildData last received; before the first call it keeps its default value,
    /// and that default is what a click would send.
    /// </summary>
    private GuildData _data;
    
    public struct GuildClickedEvent : IEvent
    {
      public GuildData GuildData;
    }
    
    public TextMeshProUGUI GuildNameText;
    public TextMeshProUGUI GuildMembersValueText;
    public TextMeshProUGUI GuildLevelValueText;
    public TextMeshProUGUI GuildDescriptionText;

    public TextMeshProUGUI GuildMembersText;
    public TextMeshProUGUI GuildLevelText;

    public void SetGuildData(GuildData guildData)
    {
      _data = guildData;
      
      GuildNameText.text = _data.Name;
      GuildMembersValueText.text = _data.MembersCount.ToString();
      GuildLevelValueText.text = _data.Level.ToString();
      GuildDescriptionText.text = _data.Description;
    }

    /// <inheritdoc />
    protected override void Localize()
    {
      base.Localize();

      GuildMembersText.text = "Members";
      GuildLevelText.text = "Guild Level";
    }

    public void OnGuildClicked()
    {
      // Sends the stored guild, not re-read text fields, so the listener gets the data the row was
      // built from.
      EventAggregator.Trigger(new GuildClickedEvent()
      {
        GuildData = _data,
      });
    }
  }
}
