/*
 * Drives the guild form in the headquarters view, used both to create a new guild and to edit the
 * player's own guild. Show resets it to a blank create form with a fixed price. ShowWithData fills
 * it from an existing GuildData and switches to the Save button. Name and description reach the
 * private fields only through the end-edit callbacks, and the emblem ids only through the
 * EmblemAcceptedEvent raised by the emblem popup. On submit, these fields and the dropdown indices
 * are sent to the backend or to MyGuildModel. The two dropdown handlers keep the requirement
 * dropdown and the minimal level and squad panels in step with the chosen join policy.
 */
using UnityEngine;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour that is responsible for the Create guild tab.
  /// </summary>
  public class CreateGuildTabBehaviour : HeadquartersTabBehaviour
  {
    /// <summary>
    /// Carries no data; it only signals that a create was submitted, so listeners such as the
    /// headquarters view can switch to the My Guild tab.
    /// </summary>
    public struct GuildCreatedEvent : IEvent
    {
    }

    public TextMeshProUGUI EmblemText;

    public TextMeshProUGUI GuildNameText;
    public TextMeshProUGUI EditGuildNameText;
    public TMP_InputField GuildNameInputField;

    public TextMeshProUGUI GuildDescText;
    public TextMeshProUGUI EditGuildDescText;
    public TMP_InputField GuildDescInputField;
    
    public TMP_InputField RequirementLevelInputField;
    public TMP_InputField RequirementPowerInputField;

    public PriceButtonElement CreateButton;
    public TextButtonElement SaveButton;
    public TMP_Dropdown Dropdown;
    public TMP_Dropdown DropdownRequirement;
    public TMP_Dropdown DropdownMinimalPower;
    public TMP_Dropdown DropdownMinimalLevel;

    public UnityEngine.UI.Image EmblemSymbol;
    public UnityEngine.UI.Image EmblemBorder;
    public UnityEngine.UI.Image EmblemBackground;
    public UnityEngine.UI.Image EmblemPlus;

    public GameObject MinimalLevelPanel;
    public GameObject MinimalSquadPanel;

    /// <summary>
    /// Name and description come from the end-edit callbacks, reset or filled when the form is
    /// shown; they are not read from the fields when submitting.
    /// </summary>
    private string _guildName;
    private string _guildDesc;
    /// <summary>
    /// Built once in OnGameContextReady and drawn on the Create button by every Show.
    /// </summary>
    private Price _createPrice;
    /// <summary>
    /// Emblem ids are 0 on a new form until an emblem is accepted in the emblem popup.
    /// </summary>
    private int _emblemSymbolId;
    private int _emblemBorderId;
    private int _emblemBackgroundId;

    /// <inheritdoc />
    protected override void Localize()
    {
      base.Localize();

      EmblemText.text = "Emblem";
      GuildNameText.text = "Guild Name";
      EditGuildNameText.text = "Edit guild name...";
      GuildDescText.text = "Guild Description";
      EditGuildDescText.text = "Edit guild description...";
    }

    /// <inheritdoc />
    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      // The price is fixed here and not read from definitions, so changing the cost means changing
      // these values.
      _createPrice = new Price()
      {
        Type = PriceType.Currencies,
        Id = 2,
        Amount = 1000,
      };

      var options = new List<TMP_Dropdown.OptionData>();
      Dropdown.ClearOptions();
      // Options are added in Enum.GetValues order, so option index i is the i-th enum member; the
      // dropdown handlers cast the index straight back to the enum, which only matches while the
      // enum values run 0, 1, 2 and so on without gaps.
      foreach (JoinPolicy value in System.Enum.GetValues(typeof(JoinPolicy)))
      {
        options.Add(new TMP_Dropdown.OptionData()
        {
          text = value.ToString()
        });
      }
      Dropdown.AddOptions(options);

      options = new List<TMP_Dropdown.OptionData>();
      DropdownRequirement.ClearOptions();
      foreach (JoinRequirement value in System.Enum.GetValues(typeof(JoinRequirement)))
      {
        options.Add(new TMP_Dropdown.OptionData()
        {
          text = value.ToString()
        });
      }
      DropdownRequirement.AddOptions(options);

      // Listeners are attached here and not in RegisterEvents, so they stay on the dropdowns for
      // the object's lifetime.
      Dropdown.onValueChanged.AddListener(delegate { DropdownValueChanged(); });
      DropdownRequirement.onValueChanged.AddListener(delegate { DropdownRequirementValueChanged(); });
      
      // The power and level dropdowns each get two fixed options, and code elsewhere reads only
      // their selected index: choosing "100000" yields value 1, not 100000.
      options = new List<TMP_Dropdown.OptionData>();
      options.Add(new TMP_Dropdown.OptionData()
      {
        text = "10000"
      });
      options.Add(new TMP_Dropdown.OptionData()
      {
        text = "100000"
      });
      DropdownMinimalPower.ClearOptions();
      DropdownMinimalPower.AddOptions(options);
      
      options = new List<TMP_Dropdown.OptionData>();
      options.Add(new TMP_Dropdown.OptionData()
      {
        text = "10"
      });
      options.Add(new TMP_Dropdown.OptionData()
      {
        text = "100"
      });
      DropdownMinimalLevel.ClearOptions();
      DropdownMinimalLevel.AddOptions(options);
    }

    private void DropdownValueChanged()
    {
      // Only the two requirement-based policies unlock the requirement dropdown, and its first
      // option is relabelled to fit that state.
      var value = (JoinPolicy) Dropdown.value;
      
      if (value == JoinPolicy.ApplyWithRequirements ||
          value == JoinPolicy.JoinWithRequirements)
      {
        DropdownRequirement.interactable = true;
        DropdownRequirement.options[0].text = "Select";
      }
      else
      {
        DropdownRequirement.interactable = false;
        DropdownRequirement.options[0].text = "None";
        // Setting the value to 0 fires onValueChanged only if the value was not already 0; in that
        // case DropdownRequirementValueChanged runs and hides both requirement panels.
        DropdownRequirement.value = 0;
      }
    }
    
    private void DropdownRequirementValueChanged()
    {
      // At most one of the two panels is visible: the level panel for MinimalPlayerLevel, the
      // squad panel for MinimalSquadPower, and neither for any other requirement.
      var value = (JoinRequirement) DropdownRequirement.value;
      
      if (value == JoinRequirement.MinimalPlayerLevel)
      {
        MinimalLevelPanel.SetActive(true);
        MinimalSquadPanel.SetActive(false);
      }
      else
      {
        MinimalLevelPanel.SetActive(false);
        if (value == JoinRequirement.MinimalSquadPower)
        {
          MinimalSquadPanel.SetActive(true);
        }
        else
        {
          MinimalSquadPanel.SetActive(false);
        }
      }
    }

    public override void Show()
    {
      base.Show();

      CreateButton.Show();
      CreateButton.DrawPrice(_createPrice);
      SaveButton.Hide();
      
      // The requirement fields start at "0" so that int.Parse and double.Parse in OnSaveClicked
      // have a number to read even if the player never touches them.
      GuildNameInputField.text = string.Empty;
      GuildDescInputField.text = string.Empty;
      RequirementLevelInputField.text = "0";
      RequirementPowerInputField.text = "0";
      
      // On a new form, the plus placeholder stands in for the emblem until one is accepted,
      // because ids of 0 are never drawn here.
      HideEmblem();
      _guildName = string.Empty;
      _guildDesc = string.Empty;
      _emblemSymbolId = 0;
      _emblemBorderId = 0;
      _emblemBackgroundId = 0;

      // Setting a dropdown to the index it already holds raises no onValueChanged, so both
      // handlers are called explicitly afterwards. The policy handler runs first because it may
      // reset the requirement dropdown, which the requirement handler then reads.
      Dropdown.value = 0;
      DropdownRequirement.value = 0;
      DropdownMinimalPower.value = 0;
      DropdownMinimalLevel.value = 0;
      DropdownValueChanged();
      DropdownRequirementValueChanged();
    }
    
    public void ShowWithData(GuildData guild)
    {
      // Unlike Show, this does not call base.Show; it only swaps the buttons and fills the fields.
      CreateButton.Hide();
      SaveButton.Show();

      GuildNameInputField.text = guild.Name;
      GuildDescInputField.text = guild.Description;
      RequirementLevelInputField.text = guild.RequirementLevel.ToString();
      RequirementPowerInputField.text = guild.RequirementPower.ToString();
      
      Dropdown.value = guild.JoinPolicy;
      DropdownRequirement.value = guild.JoinRequirement;
      DropdownMinimalPower.value = guild.RequirementPower;
      DropdownMinimalLevel.value = guild.RequirementLevel;
      DropdownValueChanged();
      DropdownRequirementValueChanged();

      // The private fields are filled directly because the end-edit callbacks fire only when the
      // player edits; without this, Save would send an empty name and description when the player
      // changes only other settings.
      _guildName = guild.Name;
      _guildDesc = guild.Description;
      _emblemSymbolId = guild.Emblem.SymbolId;
      _emblemBorderId = guild.Emblem.BorderId;
      _emblemBackgroundId = guild.Emblem.BackgroundId;

      DrawEmblem(guild.Emblem.SymbolId, guild.Emblem.BorderId, guild.Emblem.BackgroundId);
    }

    /// <inheritdoc />
    protected override void RegisterEvents()
    {
      base.RegisterEvents();

      EventAggregator.Register<GuildEmblemEditBehaviour.EmblemAcceptedEvent>(OnEmblemAcceptedHandler);
    }

    /// <inheritdoc />
    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();

      EventAggregator.Unregister<GuildEmblemEditBehaviour.EmblemAcceptedEvent>(OnEmblemAcceptedHandler);
    }

    /// <summary>
    /// Stores the three ids chosen in the emblem popup, so the next create or save sends them, and
    /// redraws the preview.
    /// </summary>
    private void OnEmblemAcceptedHandler(GuildEmblemEditBehaviour.EmblemAcceptedEvent evt)
    {
      _emblemSymbolId = evt.SymbolId;
      _emblemBorderId = evt.BorderId;
      _emblemBackgroundId = evt.BackgroundId;

      DrawEmblem(_emblemSymbolId, _emblemBorderId, _emblemBackgroundId);
    }

    private void HideEmblem()
    {
      EmblemBackground.gameObject.SetActive(false);
      EmblemBorder.gameObject.SetActive(false);
      EmblemSymbol.gameObject.SetActive(false);
      EmblemPlus.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each id is looked up in the same GuildEmblemsDefModel and its asset turned into a sprite.
    /// After that, the three layers are shown and the plus placeholder is hidden, which reverses
    /// HideEmblem.
    /// </summary>
    private void DrawEmblem(int emblemSymbolId, int emblemBorderId, int emblemBackgroundId)
    {
      var def = GameContext.DefinitionsModel.GuildEmblemsDefModel.GetDefinition(emblemSymbolId);
      EmblemSymbol.sprite = AssetModel.GetSprite(def.asset);

      def = GameContext.DefinitionsModel.GuildEmblemsDefModel.GetDefinition(emblemBorderId);
      EmblemBorder.sprite = AssetModel.GetSprite(def.asset);

      def = GameContext.DefinitionsModel.GuildEmblemsDefModel.GetDefinition(emblemBackgroundId);
      EmblemBackground.sprite = AssetModel.GetSprite(def.asset);

      EmblemBackground.gameObject.SetActive(true);
      EmblemBorder.gameObject.SetActive(true);
      EmblemSymbol.gameObject.SetActive(true);
      EmblemPlus.gameObject.SetActive(false);
    }
    
    public void OnEndEditGuildName()
    {
      // Edits made while the parent view is not interactable are dropped, so _guildName keeps its
      // previous value even though the field shows new text.
      if (!_parent.IsInteractable)
      {
        return;
      }

      _guildName = GuildNameInputField.text;
    }
    
    public void OnEndEditGuildDesc()
    {
      if (!_parent.IsInteractable)
      {
        return;
      }

      _guildDesc = GuildDescInputField.text;
    }
    
    public void OnEmblemClicked()
    {
      if (!_parent.IsInteractable)
      {
        return;
      }
      
      // Nothing is returned here; the chosen emblem comes back later through EmblemAcceptedEvent,
      // registered in RegisterEvents.
      Context.PopupModel.OpenPopup<PopupProperties>(Popup.GuildEmblemEdit, null);
    }
    
    public void OnCreateClicked()
    {
      var input = new CreateGuildInput()
      {
        Name = this._guildName,
        Description = this._guildDesc,
        EmblemSymbolId = this._emblemSymbolId,
        EmblemBorderId = this._emblemBorderId,
        EmblemBackgroundId = this._emblemBackgroundId,
      };

      // These are the dropdown indices, not the option texts: picking "10" for level gives 0, and
      // picking "100" gives 1.
      var requirementPower = DropdownMinimalPower.value;
      var requirementLevel = DropdownMinimalLevel.value;

      // The request is sent with no response callback, and MyGuildModel is updated right away with
      // fixed id and level values, so the UI moves on without waiting for the backend.
      MultiplayerContext.BackendRequestsModel.SendPostCommand<CreateGuildPostRequest>(input);
      MultiplayerContext.MyGuildModel.UpdateGuild(1, _guildName, _guildDesc, 1, _emblemSymbolId, _emblemBorderId, _emblemBackgroundId, 
        Dropdown.value, DropdownRequirement.value, requirementLevel, requirementPower);
      
      // Raised after the local model update, so a listener that reads MyGuildModel already sees
      // the new guild.
      EventAggregator.Trigger(new GuildCreatedEvent());
    }
    
    private void OnCreateGuildResponse(ResponseData response)
    {
    }

    public void OnSaveClicked()
    {
      // The texts must be numeric: int.Parse and double.Parse throw FormatException on empty or
      // non-numeric input. Guild id and level are kept from the current MyGuildModel entry.
      int requirementLevel = int.Parse(this.RequirementLevelInputField.text);
      double requirementPower = double.Parse(this.RequirementPowerInputField.text);

      var guildData = MultiplayerContext.MyGuildModel.GetMyGuild();
      MultiplayerContext.MyGuildModel.UpdateGuild(guildData.Id, _guildName, _guildDesc, guildData.Level, this._emblemSymbolId,
        this._emblemBorderId, this._emblemBackgroundId, Dropdown.value, DropdownRequirement.value, requirementLevel, requirementPower);
    }
  }
}
