/*
 * Runs the tower mode: a scrolling list of stages, popups for starting a stage or claiming its
 * chest, and the fights themselves. Stage entries are built once from the tower definitions, and
 * each stage gets a Locked, Unlocked, Beaten or Claimed state by comparing its id with the tower
 * model's max stage. A fight either runs at once through FightUtils when skipped, or hides the map
 * and plays in FightBehaviour, whose StageWon and StageLost events bring control back. Winning
 * marks the tracked current stage Beaten; claiming its chest marks it Claimed and unlocks the next
 * stage in id order. _currentStageData is the shared cursor all of these steps move.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  public class TowerBehaviour : LoopBehaviour<PopupProperties>
  {
    [Header("Fight")]
    public SingleStageFightBehaviour FightBehaviour;

    [Header("Map")] public Camera Camera;

    [Header("PopUps")]
    public TowerStagePopup TowerStagePopup;
    public GameObject HelpPanel;
    public TowerChestPopup TowerChestPopup;
    [Header("Scroll")]
    public TowerScrollModel TowerScrollModel;
    public LoopScrollRect ScrollView;

    /// <summary>
    /// Holds every stage entry in OrderIndex order; cells show them reversed, see
    /// OnUpdateCellEvent.
    /// </summary>
    private ScrollPanel<TowerStageData> _scrollPanel;
    private ITowerModel _towerModel;
    private float _lastUpdate;
    /// <summary>
    /// Definition of the last stage passed to StartFight; stage results and the chest popup read
    /// rewards from it.
    /// </summary>
    private TowerDefData _runningStageDefinition;
    /// <summary>
    /// The stage whose id matches the model's max stage, later moved forward by UnlockNextStage;
    /// win and chest claim change its state.
    /// </summary>
    private TowerStageData _currentStageData;
    /// <summary>
    /// Highest definition id among stages with enemies; UnlockNextStage never moves past it.
    /// </summary>
    private int _maxStageDefId;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      this.FightBehaviour.DeactivateView();
      this.CoreLoop = global::CoreLoop.Tower;
      // Gives the fight the Tower core loop so its win and loss events pass the CoreLoop filters
      // in OnStageWon and OnStageLost.
      this.FightBehaviour.CoreLoop = this.CoreLoop;
      this._towerModel = this.GameContext.TowerModelReadOnly;

      this.TowerStagePopup.gameObject.SetActive(false);
      this.TowerChestPopup.gameObject.SetActive(false);

      this.HelpPanel.gameObject.SetActive(false);

      this._scrollPanel = new ScrollPanel<TowerStageData>(false);
      this._scrollPanel.ScrollView = this.ScrollView;
      // At most four entries per page in the scroll panel.
      this._scrollPanel.MaxOnPage = 4;

      this.CreateMapButtons();
    }

    /// <summary>
    /// Two passes over the definitions: the first counts the stages that have enemies, the second
    /// builds one entry per such stage. Definitions with a null or empty enemies string are skipped
    /// in both passes.
    /// </summary>
    private void CreateMapButtons()
    {
      List<TowerDefData> defData = this.DefinitionsModel.TowerDefModel.GetDefinitions();

      int currentStage = this._towerModel.GetMaxStage();
      int enemyStages = 0;
      foreach (TowerDefData data in defData)
      {
        if (!string.IsNullOrEmpty(data.enemies) == false)
          continue;

        enemyStages++;
      }

      this._maxStageDefId = 0;
      int orderIndex = 0;
      foreach (TowerDefData data in defData)
      {
        if (!string.IsNullOrEmpty(data.enemies) == false)
          continue;

        // ScrollIndex counts down while OrderIndex counts up, e.g. with three enemy stages the
        // entries get OrderIndex 0, 1, 2 and ScrollIndex 2, 1, 0.
        enemyStages--;

        FightTeam towerEnemies = FightUtils.GetTowerEnemies(data.DefId);
        TowerStageData towerStageData = new TowerStageData();
        towerStageData.OrderIndex = orderIndex;
        towerStageData.ScrollIndex = enemyStages;
        towerStageData.Caption = data.DefId.ToString();
        towerStageData.DefinitionId = data.DefId;
        // The button shows the first squad of the stage's enemy team.
        towerStageData.Enemy = towerEnemies.Squads[0];
        towerStageData.Power = "0";
        orderIndex++;

        if (data.DefId > this._maxStageDefId)
        {
          this._maxStageDefId = data.DefId;
        }

        // With max stage 5: stage 6 is Locked, stage 5 is Unlocked or Beaten depending on the
        // model, and stage 4 is Claimed.
        if (data.DefId > currentStage)
        {
          towerStageData.State = TowerButton.State.Locked;
        }
        else if (data.DefId == currentStage)
        {
          this._currentStageData = towerStageData;

          if (this._towerModel.IsCurrentStageBeaten())
          {
            towerStageData.State = TowerButton.State.Beaten;
          }
          else
          {
            towerStageData.State = TowerButton.State.Unlocked;
          }
        }
        else
        {
          towerStageData.State = TowerButton.State.Claimed;
        }

        this._scrollPanel.AddData(towerStageData);
      }
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      this.EventAggregator.Register<TowerButton.TowerButtonClicked>(this.OnTowerButtonClicked, HandlerPriority.AboveNormal);
      this.EventAggregator.Register<TowerChestPopup.ChestLootClaimedEvent>(this.OnChestLootClaimed, HandlerPriority.AboveNormal);
      this.EventAggregator.Register<StageWonEvent>(this.OnStageWon, HandlerPriority.AboveNormal);
      this.EventAggregator.Register<StageLostEvent>(this.OnStageLost, HandlerPriority.AboveNormal);
      this.TowerScrollModel.UpdateCellEvent += this.OnUpdateCellEvent;
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      this.EventAggregator.Unregister<TowerButton.TowerButtonClicked>(this.OnTowerButtonClicked);
      this.EventAggregator.Unregister<TowerChestPopup.ChestLootClaimedEvent>(this.OnChestLootClaimed);
      this.EventAggregator.Unregister<StageWonEvent>(this.OnStageWon);
      this.EventAggregator.Unregister<StageLostEvent>(this.OnStageLost);
      this.TowerScrollModel.UpdateCellEvent -= this.OnUpdateCellEvent;
    }

    private void OnTowerButtonClicked(TowerButton.TowerButtonClicked evt)
    {
      // Unlocked stages open the start popup and Beaten ones the chest popup; Locked and Claimed
      // only show a flying text.
      if (evt.TowerStageData.State == TowerButton.State.Unlocked)
      {
        this.TowerStagePopup.SetData(evt.TowerStageData);
        this.TowerStagePopup.gameObject.SetActive(true);
      }
      else if (evt.TowerStageData.State == TowerButton.State.Beaten)
      {
        RewardsDictionary rewardsDictionary = new RewardsDictionary();
        // The chest rewards come from the last stage started here, or from the clicked button's
        // stage when none has been started yet.
        TowerDefData chestStageDefinition = this._runningStageDefinition ?? this.DefinitionsModel.TowerDefModel.GetDefinition(evt.TowerStageData.DefinitionId, false, true);
        List<Reward> rewards = this.GameContext.TowerModelReadOnly.GetChestRewardsForStage(chestStageDefinition.id);
        rewardsDictionary.AddRewards(rewards);

        this.TowerChestPopup.SetData(evt.TowerStageData, rewardsDictionary);
        this.TowerChestPopup.gameObject.SetActive(true);
      }
      else if (evt.TowerStageData.State == TowerButton.State.Locked)
      {
        this.PresentationContext.FlyingUITexts.ShowFlyingText("FlyingUIText", "Locked");
      }
      else if (evt.TowerStageData.State == TowerButton.State.Claimed)
      {
        this.PresentationContext.FlyingUITexts.ShowFlyingText("FlyingUIText", "Claimed");
      }
    }

    public void StartFight(SquadSlotData[] squadSlotsData, int definitionId, bool skip)
    {
      // The currency bar shows no currencies for a tower fight.
      this.ShowNoCurrencies();

      this.AddCommand(new TowerFightInput()
      {
        SquadSlotsData = squadSlotsData,
      });

      // Stored before either path so that stage results and the chest popup later read rewards
      // from this stage.
      this._runningStageDefinition = this.DefinitionsModel.TowerDefModel.GetDefinition(definitionId, false, true);
      FightTeam enemyTeam = FightUtils.GetTowerEnemies(definitionId);
      FightTeam playerTeam = FightUtils.GetPlayersFightTeam(this._towerModel.Squad);

      // Skip computes the whole stage at once and opens the victory or defeat popup directly,
      // without showing the fight view.
      if (skip)
      {
        var rewsDict = new RewardsDictionary();
        var data = new List<List<FightData>>(1);
        
        List<List<IHeroDataReadOnly>> leftTeams;
        List<List<IHeroDataReadOnly>> rightTeams;

        bool isWin;
        List<FightData> win = FightUtils.CalculateStage("Tower " + definitionId, this._runningStageDefinition.fights_offsets_id, playerTeam, enemyTeam, out isWin, out leftTeams, out rightTeams);
        data.Add(win);
        if (isWin)
        {
          List<Reward> rewards = this.GameContext.TowerModelReadOnly.GetRewardsForStage(this._runningStageDefinition.id);
          rewsDict.AddRewards(rewards);
          // The skip path marks the chest Beaten before the victory popup opens; OnStageWon opens
          // the popup first.
          this.UnlockChest();
          VictoryBehaviour.VictoryPopupProperties properties = new VictoryBehaviour.VictoryPopupProperties()
          {
            Rewards = rewsDict,
            FightsData = data[0],
            LeftTeams = leftTeams,
            RightTeams = rightTeams,
            ShowDoubleClaim = true,
            Loop = DalleMex.Game.Loop.Tower,
          };

          this.PopupModel.OpenPopup<VictoryBehaviour.VictoryPopupProperties>(Popup.Victory, properties);
        }
        else
        {
          this.PopupModel.OpenPopup<DefeatBehaviour.OpenProperties>(Popup.Defeat, new DefeatBehaviour.OpenProperties{ FightsData = data[0], LeftTeams = leftTeams, RightTeams = rightTeams });
        }
      }
      else
      {
        // The live path hides the tower and hands over to FightBehaviour; the result comes back
        // through OnStageWon or OnStageLost.
        this.gameObject.SetActive(false);
        this.FightBehaviour.StartStage(this._runningStageDefinition.id, this._runningStageDefinition.BackgroundIds, playerTeam, enemyTeam, this._runningStageDefinition.fights_offsets_id);
        this.FightBehaviour.ActivateView();
      }
    }

    private void OnStageLost(StageLostEvent evt)
    {
      // Stage events from other core loops are ignored.
      if (evt.CoreLoop != this.CoreLoop) return;

      this.FightBehaviour.DeactivateView();
      this.gameObject.SetActive(true);

      var fights = this.FightBehaviour.FightViewDataProvider.FightDatas;

      this.PopupModel.OpenPopup<DefeatBehaviour.OpenProperties>(Popup.Defeat, new DefeatBehaviour.OpenProperties{ FightsData = fights });
    }

    private void OnStageWon(StageWonEvent evt)
    {
      if (evt.CoreLoop != this.CoreLoop) return;

      this.FightBehaviour.DeactivateView();
      this.gameObject.SetActive(true);

      // Rewards are read from the stage stored by StartFight.
      List<Reward> rewards = this.GameContext.TowerModelReadOnly.GetRewardsForStage(this._runningStageDefinition.id);

      RewardsDictionary rewsDict = new RewardsDictionary();
      rewsDict.AddRewards(rewards);

      this.PopupModel.OpenPopup<VictoryBehaviour.VictoryPopupProperties>(Popup.Victory, new VictoryBehaviour.VictoryPopupProperties{
        Rewards = rewsDict,
        FightsData = this.FightBehaviour.FightViewDataProvider.FightDatas,
        LeftTeams = this.FightBehaviour.FightComponent.LeftTeams,
        RightTeams = this.FightBehaviour.FightComponent.RightTeams,
        ShowDoubleClaim = true,
        Loop = DalleMex.Game.Loop.Tower,
      });

      this.UnlockChest();
    }

    /// <summary>
    /// Marks the tracked current stage Beaten, which makes its button open the chest popup, and
    /// redraws the cells.
    /// </summary>
    private void UnlockChest()
    {
      this._currentStageData.State = TowerButton.State.Beaten;
      this._scrollPanel.RefreshCells();
    }

    private void OnChestLootClaimed(TowerChestPopup.ChestLootClaimedEvent evt)
    {
      this._currentStageData.State = TowerButton.State.Claimed;
      this._scrollPanel.RefreshCells();

      this.UnlockNextStage();
    }

    /// <summary>
    /// Does nothing once the current stage is the highest one, so FindNextStageData is never asked
    /// for a stage past the end.
    /// </summary>
    private void UnlockNextStage()
    {
      if (this._currentStageData.DefinitionId >= this._maxStageDefId)
        return;

      int prevIndex = this._currentStageData.ScrollIndex;

      this._currentStageData = this.FindNextStageData(this._currentStageData.DefinitionId);
      this._currentStageData.State = TowerButton.State.Unlocked;

      this._scrollPanel.RefreshCells();

      // Scrolls to the old stage's ScrollIndex, read before the cursor moved to the next stage.
      this.ScrollView.SrollToCell(prevIndex, 1000);
    }

    /// <summary>
    /// Returns the entry with the smallest id above the given one, or null if none; e.g. ids 1, 2,
    /// 5 and current 2 give 5.
    /// </summary>
    private TowerStageData FindNextStageData(int currentStageDefId)
    {
      List<TowerStageData> list = this._scrollPanel.GetAllData();
      TowerStageData towerStageData = null;
      foreach (TowerStageData data in list)
      {
        if (data.DefinitionId > currentStageDefId)
        {
          if (towerStageData == null || towerStageData.DefinitionId > data.DefinitionId)
          {
            towerStageData = data;
          }
        }
      }

      return towerStageData;
    }

    /// <summary>
    /// Returns the entry with the largest id below the given one, or null for the lowest stage.
    /// </summary>
    private TowerStageData FindPrevStageData(int currentStageDefId)
    {
      List<TowerStageData> list = this._scrollPanel.GetAllData();
      TowerStageData towerStageData = null;
      foreach (TowerStageData data in list)
      {
        if (data.DefinitionId < currentStageDefId)
        {
          if (towerStageData == null || towerStageData.DefinitionId < data.DefinitionId)
          {
            towerStageData = data;
          }
        }
      }

      return towerStageData;
    }

    protected override void OnActivateStarted(PopupProperties properties)
    {
      base.OnActivateStarted(properties);

      this.HelpPanel.gameObject.SetActive(false);
      this.ShowNoCurrencies();

      // Fills the list from the stage just below the current one, or from the current stage when
      // it is the lowest.
      var lastIndex = this.FindPrevStageData(this._currentStageData.DefinitionId) ?? this._currentStageData;
      this._scrollPanel.RefillCells(lastIndex.OrderIndex);
      this._scrollPanel.OnActivateParent();
    }

    protected override void OnActivateCompleted()
    {
      base.OnActivateCompleted();

      this._scrollPanel.OnActivateParentCompleted();

      var lastIndex = this.FindPrevStageData(this._currentStageData.DefinitionId) ?? this._currentStageData;
      // Fills the cells again from the same stage after the parent activation has completed.
      this._scrollPanel.RefillCells(lastIndex.OrderIndex);
    }

    protected override void OnDeactivateStarted()
    {
      base.OnDeactivateStarted();

      this._scrollPanel.OnDeactivateParent();
    }

    protected override void SetViewActive(bool active)
    {
      base.SetViewActive(active);

      // The map camera renders only while the view is active.
      this.Camera.enabled = active;
    }

    private void OnUpdateCellEvent(Transform cell, int index)
    {
      // Reverses the cell index, e.g. with 10 entries cell 0 shows data index 9, so the last-added
      // stage goes in the first cell.
      index = this._scrollPanel.GetAllData().Count - 1 - index;

      TowerButton btn = cell.GetComponent<TowerButton>();
      TowerStageData data = this._scrollPanel.GetDataAtIndex(index);
      btn.SetData(data);
    }

    public void OnHelpClicked()
    {
      this.HelpPanel.gameObject.SetActive(true);
    }

    public void OnCloseHelpClicked()
    {
      this.HelpPanel.gameObject.SetActive(false);
    }
  }
}
