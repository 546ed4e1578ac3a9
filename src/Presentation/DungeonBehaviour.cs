/*
 * Runs the dungeon screen. When the game context is ready, it sets this loop and its fight view to
 * the Dungeon core loop, hides the fight view and both popups, and registers itself for ticks. A
 * map button click fills and opens the stage popup, which later calls StartFight with the chosen
 * squad. StartFight either simulates every run at once and opens a result popup, or hides this
 * screen and plays one animated stage in FightBehaviour. That stage's won or lost event, filtered
 * by core loop, brings the screen back with the matching result popup. Tick refreshes the
 * time-remaining caption about once per second.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class DungeonBehaviour : LoopBehaviour<PopupProperties>, ITickable
    {
        [Header("Fight")]
        public SingleStageFightBehaviour FightBehaviour;

        [Header("Caption")]
        public Image ElementIcon;
        public TextMeshProUGUI DungeonName;
        public TextMeshProUGUI DungeonTimeRemaining;

        [Header("PopUps")]
        public DungeonStagePopup DungeonStagePopup;
        public BattleCountPopup BattleCountPopup;
        public GameObject HelpPanel;

        /// <summary>
        /// Assigned in OnGameContextReady; the caption, the click handler and Tick all read it, so
        /// none of them may run earlier.
        /// </summary>
        private IDungeonModel _dungeonModel;
        /// <summary>
        /// Real time of the last caption refresh. It starts at 0, so the first refresh happens on
        /// the first Tick more than one second after startup.
        /// </summary>
        private float _lastUpdate;
        /// <summary>
        /// Set by StartFight. OnStageWon reads its id for rewards, so a stage must have been
        /// started through StartFight before a win arrives.
        /// </summary>
        private DungeonDefData _runningStageDefinition;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            FightBehaviour.gameObject.SetActive(false);

            // FightBehaviour gets the same core loop so that the StageWon and StageLost events it
            // raises pass the CoreLoop check in the handlers below.
            CoreLoop = CoreLoop.Dungeon;
            FightBehaviour.CoreLoop = CoreLoop;

            _dungeonModel = GameContext.DungeonModelReadOnly;

            UpdateDungeonCaption();

            DungeonStagePopup.gameObject.SetActive(false);
            BattleCountPopup.gameObject.SetActive(false);

            // Registered last, after _dungeonModel is assigned, because Tick reads it.
            _context.AddTickableBehaviour(this);
        }

        private void UpdateDungeonCaption()
        {
            // For example, a CurrentElementString of "Fire" gives "Fire Dungeon".
            string dungeonName = _dungeonModel.CurrentElementString + " Dungeon";
            DungeonName.text = dungeonName;
        }
       
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<DungeonButton.DungeonButtonClicked>(OnDungeonButtonClicked);
            EventAggregator.Register<StageWonEvent>(OnStageWon);
            EventAggregator.Register<StageLostEvent>(OnStageLost);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<DungeonButton.DungeonButtonClicked>(OnDungeonButtonClicked);
            EventAggregator.Unregister<StageWonEvent>(OnStageWon);
            EventAggregator.Unregister<StageLostEvent>(OnStageLost);
        }

        /// <summary>
        /// Opens the stage popup for the clicked stage. The caption joins the element, " Boss " and
        /// the map order, so the third stage reads "&lt;element&gt; Boss 3". The HP slider is
        /// turned off and the icon is loaded synchronously.
        /// </summary>
        private void OnDungeonButtonClicked(DungeonButton.DungeonButtonClicked evt)
        {
            var stageId = evt.Definition.Id;
            DungeonStageData data = new DungeonStageData
            {
                Caption = _dungeonModel.CurrentElement + " Boss " + evt.Order,
                ShowHpSlider = false,
                Hp = string.Empty,
                DefinitionId = stageId,
                Icon = AssetModel.GetSpriteBlocking(evt.Definition.icon)
            };
            DungeonStagePopup.SetData(data);
            DungeonStagePopup.gameObject.SetActive(true);
        }

        /// <summary>
        /// Starts runCount fights of the stage against the given squad. The DungeonFightInput
        /// command is queued first, with the squad and run count, before any fight is simulated or
        /// shown.
        /// </summary>
        public void StartFight(SquadSlotData[] squadSlotsData, string definitionId, bool skip, int runCount)
        {
            ShowNoCurrencies();

            AddCommand(new DungeonFightInput
            {
                SquadSlotsData = squadSlotsData,
                FightCount = runCount
            });
            // The definition and both teams are resolved once and reused for every simulated run.
            _runningStageDefinition = DefinitionsModel.DungeonDefModel.GetDefinition(definitionId);
            FightTeam rightTeam = FightUtils.GetDungeonEnemies(definitionId);
            FightTeam leftTeam = FightUtils.GetPlayersFightTeam(_dungeonModel.Squad);

            // These start empty and are replaced by CalculateStage's out parameters on each run,
            // so after the loop they hold the last run's hero orders.
            List<List<IHeroDataReadOnly>> heroesOrder = new List<List<IHeroDataReadOnly>>();
            List<List<IHeroDataReadOnly>> heroesOrder2 = new List<List<IHeroDataReadOnly>>();

            // More than one run, or skip, simulates everything immediately. A single run without
            // skip takes the animated path in the else branch.
            if (runCount > 1 || skip)
            {
                RewardsDictionary rewardsDictionary = new RewardsDictionary();
                int winCount = 0;
                int loseCount = 0;

                List<List<FightData>> fightDatas = new List<List<FightData>>();
                // -1 means no run chosen yet. The run picked here supplies the fight data and
                // teams shown in the full result popup.
                int shownRun = -1;
                List<List<IHeroDataReadOnly>> shownLeftTeams = null;
                List<List<IHeroDataReadOnly>> shownRightTeams = null;

                for (int r = 0; r < runCount; r++)
                {
                    bool winner;
                    List<FightData> fightData = FightUtils.CalculateStage("Dungeon " + definitionId, _runningStageDefinition.fights_offsets_id, leftTeam, rightTeam, out winner, out heroesOrder, out heroesOrder2);
                    fightDatas.Add(fightData);

                    // The first run is always picked, and it is replaced only by the first won
                    // run. Example: lose, win, win gives shownRun 0 after run 0, then 1 after run
                    // 1 (winCount is still 0 there), and it stays 1.
                    if (shownRun < 0 || (winner && winCount == 0))
                    {
                        shownRun = r;
                        shownLeftTeams = heroesOrder;
                        shownRightTeams = heroesOrder2;
                    }

                    if (winner)
                    {
                        // Each won run fetches the stage rewards again and adds them to the one
                        // dictionary, so the total covers every win.
                        List<Reward> rewards = GameContext.DungeonModelReadOnly.GetRewardsForStage(_runningStageDefinition.id);
                        winCount++;
                        rewardsDictionary.AddRewards(rewards);
                    }
                    else
                    {
                        loseCount++;
                    }
                }

                if (skip)
                {
                    // The skip path shows the full result screen for the first won run, or the first
                    // run if none was won. It counts as a victory when any run was won.
                    if (winCount > 0)
                    {
                        PopupModel.OpenPopup<VictoryBehaviour.VictoryPopupProperties>(Popup.Victory,
                            new VictoryBehaviour.VictoryPopupProperties
                            {
                                Rewards = rewardsDictionary,
                                FightsData = fightDatas[shownRun],
                                LeftTeams = shownLeftTeams,
                                RightTeams = shownRightTeams,
                                ShowDoubleClaim = true,
                                Loop = Loop.Dungeon
                            });
                    }
                    else
                    {
                        PopupModel.OpenPopup<DefeatBehaviour.OpenProperties>(Popup.Defeat,
                            new DefeatBehaviour.OpenProperties
                            {
                                FightsData = fightDatas[shownRun],
                                LeftTeams = shownLeftTeams,
                                RightTeams = shownRightTeams
                            });
                    }
                }
                else
                {
                    // The non-skip batch shows only totals. With runCount 5 and 3 wins,
                    // VictoryFast gets the summed rewards, WinCount 3 and LostCount 2. With 0
                    // wins, DefeatFast gets LostCount 5.
                    if (winCount == 0)
                    {
                        PopupModel.OpenPopup<DefeatFastBehaviour.OpenProperties>(Popup.DefeatFast,
                            new DefeatFastBehaviour.OpenProperties
                            {
                                LostCount = loseCount
                            });
                    }
                    else
                    {
                        PopupModel.OpenPopup<VictoryFastBehaviour.OpenProperties>(Popup.VictoryFast,
                            new VictoryFastBehaviour.OpenProperties
                            {
                                Rewards = rewardsDictionary,
                                WinCount = winCount,
                                LostCount = loseCount
                            });
                    }
                }
            }
            else
            {
                // This screen hides while FightBehaviour plays the stage. OnStageWon and
                // OnStageLost reactivate it.
                gameObject.SetActive(false);

                FightBehaviour.StartStage(
                    _runningStageDefinition.id,
                    _runningStageDefinition.BackgroundIds,
                    leftTeam,
                    rightTeam,
                    _runningStageDefinition.fights_offsets_id);

                FightBehaviour.gameObject.SetActive(true);
            }
        }

        private void OnStageLost(StageLostEvent evt)
        {
            // Stage events from fights in other core loops are ignored.
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }
            FightBehaviour.gameObject.SetActive(false);
            gameObject.SetActive(true);

            // The defeat popup here receives only the fight data from the view. The skip path also
            // passes both team lists.
            var fightData = FightBehaviour.FightViewDataProvider.FightDatas;
            PopupModel.OpenPopup<DefeatBehaviour.OpenProperties>(Popup.Defeat,
                new DefeatBehaviour.OpenProperties {
                    FightsData = fightData
                });
        }

        private void OnStageWon(StageWonEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }
            FightBehaviour.gameObject.SetActive(false);
            gameObject.SetActive(true);

            // A single animated win grants the stage rewards once.
            List<Reward> rewards = GameContext.DungeonModelReadOnly.GetRewardsForStage(_runningStageDefinition.id);
            RewardsDictionary rewardsDictionary = new RewardsDictionary();
            rewardsDictionary.AddRewards(rewards);

            PopupModel.OpenPopup<VictoryBehaviour.VictoryPopupProperties>(Popup.Victory,
                new VictoryBehaviour.VictoryPopupProperties
                {
                    Rewards = rewardsDictionary,
                    FightsData = FightBehaviour.FightViewDataProvider.FightDatas,
                    LeftTeams = FightBehaviour.FightComponent.LeftTeams,
                    RightTeams = FightBehaviour.FightComponent.RightTeams,
                    ShowDoubleClaim = true,
                    Loop = Loop.Dungeon
                });
        }

        public void Tick()
        {
            // Compares real time, unaffected by timeScale, and refreshes only after more than one
            // second has passed since the last refresh.
            if (Time.realtimeSinceStartup - _lastUpdate > 1f)
            {
                _lastUpdate = Time.realtimeSinceStartup;
                UpdateRefreshTime();
            }
        }

        private void UpdateRefreshTime()
        {
            var remaining = _dungeonModel.GetRemainingTime();

            string formattedTime = TimeUtils.FormatRemainingTime(remaining);
            DungeonTimeRemaining.text = "Ends in " + formattedTime;
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);

            // The help panel is reset to hidden every time the screen is activated.
            HelpPanel.gameObject.SetActive(false);

            ShowNoCurrencies();
        }

        public void OnHelpClicked()
        {
            HelpPanel.gameObject.SetActive(true);
        }

        public void OnCloseHelpClicked()
        {
            HelpPanel.gameObject.SetActive(false);
        }
    }
}
