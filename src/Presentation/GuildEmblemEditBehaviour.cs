/*
 * Runs the emblem editor popup. At startup it fills three part pickers with the emblem definitions
 * of each type, each picker tied to its own preview image. When the player accepts, it publishes
 * the three chosen ids as one EmblemAcceptedEvent and closes, and the guild form picks that event
 * up.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour that is responsible for editing of the guild emblem
  /// </summary>
  public class GuildEmblemEditBehaviour : PopupBehaviour<PopupProperties>
  {
    public struct EmblemAcceptedEvent : IEvent
    {
      public int SymbolId;
      public int BorderId;
      public int BackgroundId;
    }

    public EmblemPartBehaviour SymbolPart;
    public EmblemPartBehaviour BorderPart;
    public EmblemPartBehaviour BackgroundPart;

    public UnityEngine.UI.Image PreviewSymbol;
    public UnityEngine.UI.Image PreviewBorder;
    public UnityEngine.UI.Image PreviewBackground;

    /// <inheritdoc />
    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      PopupId = Popup.GuildEmblemEdit;

      // Definitions are filtered by the enum member name as a string, so the definition type
      // values must spell "symbol", "border" and "background" exactly.
      var symbols = GameContext.DefinitionsModel.GuildEmblemsDefModel.GetDefinitionsByType(EmblemType.symbol.ToString());
      SymbolPart.SetData(symbols, PreviewSymbol);

      var borders = GameContext.DefinitionsModel.GuildEmblemsDefModel.GetDefinitionsByType(EmblemType.border.ToString());
      BorderPart.SetData(borders, PreviewBorder);

      var backgrounds = GameContext.DefinitionsModel.GuildEmblemsDefModel.GetDefinitionsByType(EmblemType.background.ToString());
      BackgroundPart.SetData(backgrounds, PreviewBackground);
    }

    /// <inheritdoc />
    protected override void OnActivateStarted(PopupProperties properties)
    {
      base.OnActivateStarted(properties);

      var myGuild = MultiplayerContext.MyGuildModel.GetMyGuild();
    }
    
    public void OnAcceptClicked()
    {
      // Each id comes from its picker's current selection. The event is raised before the popup
      // deactivates, so listeners get the ids while the popup is still open.
      EventAggregator.Trigger(new EmblemAcceptedEvent()
      {
        SymbolId = SymbolPart.GetId(),
        BackgroundId = BackgroundPart.GetId(),
        BorderId = BorderPart.GetId(),
      });

      DeactivateView(true);
    }
  }
}
