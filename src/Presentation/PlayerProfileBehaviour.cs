/*
 * Drives the player profile popup, which shows name, id, level, an XP bar and the gem cost of a
 * rename, and hosts an avatar picker, a rename box and stats and options subpanels toggled by
 * button handlers. Opening rebuilds the owned avatar definitions in _allData, which the recycling
 * scroll list reads through UpdateCellEvent, and then refreshes the labels. UpdateContent runs
 * again on level-up, after an avatar is chosen and after a rename is bought. Avatar and name
 * changes are sent as commands through AddCommand rather than written to the models here.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
  public class PlayerProfileBehaviour : PopupBehaviour<PopupProperties>
  {
    [SerializeField] public TextMeshProUGUI PlayerName;
    [SerializeField] public TextMeshProUGUI PlayerId;
    [SerializeField] public TextMeshProUGUI VersionText;
    [SerializeField] public Slider XpSlider;
    [SerializeField] public TextMeshProUGUI XpText;
    [SerializeField] public TextMeshProUGUI Level;

    [Header("Avatar Change")] [SerializeField] public GameObject Avatars;

    [Header("Rename")] [SerializeField] public GameObject Rename;
    [SerializeField] public TMP_InputField NameInputField;
    [SerializeField] public PriceBehaviour PriceBehaviour;

    [Header("Scroll")] [SerializeField] public LoopScrollRect ScrollView;
    [SerializeField] public LoopScrollModel LoopScrollModel;
    private List<PlayerIconDefData> _allData;

    [Header("Stats")] [SerializeField] public PlayerProfileStatsBehaviour Stats;
    [Header("Bonuses")] [SerializeField] public GameObject Bonuses;
    [Header("Options")] [SerializeField] public PlayerProfileOptionsBehaviour Options;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      // Set here so that AfterGameContextReady, which skips a None id, registers this view with
      // PopupModel.
      PopupId = Popup.PlayerProfile;
      Rename.SetActive(false);
      Avatars.SetActive(false);

      // Created once and refilled on each open; OnUpdateCellEvent indexes it, so it must exist
      // before the scroll list asks for cells.
      _allData = new List<PlayerIconDefData>();

      VersionText.text = GameContext.GameSettings.Version;
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      EventAggregator.Register<AvatarIcon.OnClickedEvent>(OnAvatarChosen);
      EventAggregatorGame.Register<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
      LoopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      EventAggregator.Unregister<AvatarIcon.OnClickedEvent>(OnAvatarChosen);
      EventAggregatorGame.Unregister<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
      LoopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
    }

    private void OnPlayerLevelUp(PlayerModel.OnPlayerLevelUpEvent evt)
    {
      UpdateContent();
    }

    private void OnUpdateCellEvent(Transform cell, int index)
    {
      AvatarIcon avatarIcon = cell.GetComponent<AvatarIcon>();
      // index runs below ScrollView.totalCount, which CreateAvatarIconsList sets to
      // _allData.Count, so it stays in range as long as the two are updated together.
      avatarIcon.Set(_allData[index]);
    }

    protected override void OnActivateStarted(PopupProperties properties)
    {
      base.OnActivateStarted(properties);
      ShowNoCurrencies();
      CreateAvatarIconsList();
      UpdateContent();
    }

    private void UpdateContent()
    {
      int cost = Constants.Instance.player_name_change_cost;
      Price price = Price.GetGemPrice(cost);
      PriceBehaviour.Draw(price, 1);

      PlayerName.text = GameContext.PlayerModelReadOnly.GetName();
      Level.text = "Level " + GameContext.PlayerModelReadOnly.GetLevel();
      PlayerId.text = GameContext.PlayerModelReadOnly.GetPlayerId().ToString();

      long xp = GameContext.CurrencyModelReadOnly.GetCurrencyAmount(GameCurrency.Xp);
      long maxXp = GameContext.PlayerModelReadOnly.GetMaxXp();
      // When the definition lookup returns null, the sprite request is skipped.
      PlayerIconDefData avatar = GameContext.DefinitionsModel.PlayerIconsDefModel.GetDefinition(GameContext.PlayerModelReadOnly.GetAvatarId(), true, true);
      if (avatar != null)
      {
        AssetModel.RequestSprite((avatar.icon));
      }

      // maxValue is set before value because a Unity Slider clamps value to its range. With an old
      // max of 100, a new max of 250 and 180 XP, setting value first would leave it at 100.
      XpSlider.maxValue = maxXp;
      XpSlider.value = xp;
      XpText.text = NumberFormatter.ToFormattedString(xp) + " / " + NumberFormatter.ToFormattedString(maxXp);
    }

    public void OnPlayerIconClicked()
    {
      Avatars.SetActive(true);
    }

    public void OnRenameOpenClicked()
    {
      Rename.SetActive(true);
    }

    public void OnRenameCloseClicked()
    {
      Rename.SetActive(false);
    }

    public void OnRenameBuyClicked()
    {
      // The rename box closes before the check, so it is also gone when the info popup opens
      // instead.
      Rename.SetActive(false);
      var cost = Constants.Instance.player_name_change_cost;
      var price = Price.GetGemPrice(cost);
      // The gem check only decides between queuing the rename and opening the info popup; no gems
      // are deducted in this method.
      if (PresentationContext.GameContext.PriceModelReadOnly.CheckAmount(price))
      {
        var newName = NameInputField.text;
        AddCommand(new ChangePlayerNameInput()
        {
          NewName = newName
        });
        UpdateContent();
        Rename.SetActive(false);
      }
      else
      {
        Context.PopupModel.OpenPopup<InfoPopupBehaviour.OpenProperties>(Popup.InfoPopup);
      }
    }

    private void CreateAvatarIconsList()
    {
      // Cleared first so reopening does not append duplicates. Icons whose definition lookup
      // returns null are skipped, so the list can be shorter than the owned icons.
      _allData.Clear();
      List<PlayerIconSessionData> playerIcons = GameContext.PlayerIconsModelReadOnly.GetPlayerIcons();
      foreach (PlayerIconSessionData data in playerIcons)
      {
        PlayerIconDefData def = GameContext.DefinitionsModel.PlayerIconsDefModel.GetDefinition(data.DefId, true, true);
        if (def != null)
        {
          _allData.Add(def);
        }
      }

      ScrollView.totalCount = _allData.Count;
      ScrollView.RefillCells(0);
    }

    public void OnAvatarsCloseClicked()
    {
      Avatars.SetActive(false);
    }

    private void OnAvatarChosen(AvatarIcon.OnClickedEvent evt)
    {
      Avatars.SetActive(false);
      // The picker closes before the command is queued; UpdateContent then reads the avatar back
      // from the player model.
      AddCommand(new ChangePlayerAvatarInput()
      {
        IconId = evt.IconId
      });
      UpdateContent();
    }

    public void OnStatsClicked()
    {
      // Stats are recomputed each time the panel opens, not while it stays open.
      Stats.UpdateStats();
      Stats.gameObject.SetActive(true);
    }

    public void OnStatsClosed()
    {
      Stats.gameObject.SetActive(false);
    }

    public void OnOptionsClicked()
    {
      Options.gameObject.SetActive(true);
    }

    public void OnOptionsClosed()
    {
      Options.gameObject.SetActive(false);
    }

    public void OnBonusesClicked()
    {
    }

    public void OnBonusesClosed()
    {
    }
  }
}
