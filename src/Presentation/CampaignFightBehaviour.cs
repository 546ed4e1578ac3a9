/*
 * Runs the campaign fight loop on top of the shared fight state machine. Setup adds a restart
 * state and routes boss-stage and restart requests from every listed state into it. Then, unless
 * the campaign is disabled, it reads the current stage, fills FightViewDataProvider with that
 * stage's offsets, background and both teams, and starts the machine at Start. Fight outcomes come
 * back as events: a won last fight queues a stage-won command with one-time rewards, and a lost
 * fight queues a stage-lost command. A stage-ended event for this loop starts the next stage on a
 * delayed call, while squad changes, boss requests and restart requests become transitions and
 * seed events set the fight seed.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class CampaignFightBehaviour : FightBaseBehaviour
    {
        public override void OnGameContextReady()
        {
            LogMethod("CampaignFightBehaviour.OnGameContextReady");
            // Assigned before the base call, so any use of CoreLoop inside the base setup already
            // sees Campaign.
            CoreLoop = global::CoreLoop.Campaign;
            base.OnGameContextReady();
            // The restart state is added only for this loop; once its restart completes it moves
            // on to End.
            StateMachine.AddState(FightState.CampaignRestartStage, new CampaignRestartStageState());
            StateMachine.AddTransition(FightState.CampaignRestartStage, FightStateEvent.StageRestartCompleted, FightState.End);
            //campaign restart events on all states
            StateMachine.AddTransition(FightState.CampaignRestartStage, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.CampaignRestartStage, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            // Every state from Start through End gets the same pair of transitions, so a boss or
            // restart request interrupts the fight wherever it is; a state added to the machine
            // without these lines would have no route to the restart state.
            StateMachine.AddTransition(FightState.Start, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.Start, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FadeIn, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FadeIn, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.MoveUnitsToFightStartPosition, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.MoveUnitsToFightStartPosition, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.Fight, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.Fight, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FightWon, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FightWon, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FightLost, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FightLost, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.WaveWon, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.WaveWon, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.WaveLost, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.WaveLost, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.StageWon, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.StageWon, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.StageLost, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.StageLost, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FadeOut, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.FadeOut, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.End, FightStateEvent.BossStageRequested, FightState.CampaignRestartStage);
            StateMachine.AddTransition(FightState.End, FightStateEvent.StageRestartRequested, FightState.CampaignRestartStage);
        }

        public override void AfterGameContextReady()
        {
            base.AfterGameContextReady();

            // With DisableCampaign set, the state machine is not started here.
            if (!PresentationContext.MainContext.GameSettings.DisableCampaign)
            {
                StartCampaignProgress();
            }

            // ForzeZeroSeed pins the seed to 0 and turns random seeding off; a later seed event
            // can still change either value.
            if (PresentationContext.MainContext.GameSettings.ForzeZeroSeed)
            {
                FightViewDataProvider.FightSeed = 0;
                FightViewDataProvider.FightSeedIsRandom = false;
            }
        }

        /// <summary>
        /// Each registration has a matching Unregister below; the two CampaignModel events go
        /// through EventAggregatorGame, the rest through EventAggregator.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<LastFightInStageWonEvent>(OnLastFightInStageWon, HandlerPriority.Normal);
            EventAggregator.Register<FightLostEvent>(OnFightLost, HandlerPriority.Normal);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded, HandlerPriority.Normal);
            EventAggregatorGame.Register<CampaignModel.BossStageActivatedEvent>(OnBossStageButtonActivated, HandlerPriority.Normal);
            EventAggregatorGame.Register<CampaignModel.OnApplySquadEvent>(OnSquadChangedInGameModel, HandlerPriority.Normal);
            EventAggregator.Register<CampaignSetSeedEvent>(OnSetSeed, HandlerPriority.Normal);
            EventAggregator.Register<CampaignSetRandomSeedEvent>(OnSetRandomSeed, HandlerPriority.Normal);
            EventAggregator.Register<CampaignRestartStageRequestedEvent>(OnRestartStageRequested, HandlerPriority.Normal);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<LastFightInStageWonEvent>(OnLastFightInStageWon);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
            EventAggregator.Unregister<FightLostEvent>(OnFightLost);
            EventAggregatorGame.Unregister<CampaignModel.BossStageActivatedEvent>(OnBossStageButtonActivated);
            EventAggregatorGame.Unregister<CampaignModel.OnApplySquadEvent>(OnSquadChangedInGameModel);
            EventAggregator.Unregister<CampaignSetSeedEvent>(OnSetSeed);
            EventAggregator.Unregister<CampaignSetRandomSeedEvent>(OnSetRandomSeed);
            EventAggregator.Unregister<CampaignRestartStageRequestedEvent>(OnRestartStageRequested);
        }

        /// <summary>
        /// Random seeding is switched off before the value is stored, so later fights use evt.Seed.
        /// </summary>
        private void OnSetSeed(CampaignSetSeedEvent evt)
        {
            FightViewDataProvider.FightSeedIsRandom = false;
            FightViewDataProvider.FightSeed = evt.Seed;
        }

        /// <summary>
        /// Only the flag changes; the stored FightSeed is left as it was.
        /// </summary>
        private void OnSetRandomSeed(CampaignSetRandomSeedEvent evt)
        {
            FightViewDataProvider.FightSeedIsRandom = true;
        }

        /// <summary>
        /// A squad change applied in the campaign model restarts the stage through
        /// CampaignRestartStage instead of letting the running fight finish.
        /// </summary>
        private void OnSquadChangedInGameModel(CampaignModel.OnApplySquadEvent evt)
        {
            LogMethod("CampaignFightBehaviour.OnSquadChangedInGameModel");
            StateMachine.ApplyTransition(FightStateEvent.StageRestartRequested);
        }

        /// <summary>
        /// Enters the same restart state as a stage restart, only through the BossStageRequested
        /// event.
        /// </summary>
        private void OnBossStageButtonActivated(CampaignModel.BossStageActivatedEvent evt)
        {
            LogMethod("CampaignFightBehaviour.OnBossStageButtonActivated");
            StateMachine.ApplyTransition(FightStateEvent.BossStageRequested);
        }

        private void OnRestartStageRequested(CampaignRestartStageRequestedEvent evt)
        {
            LogMethod("CampaignFightBehaviour.OnRestartStageRequested");
            StateMachine.ApplyTransition(FightStateEvent.StageRestartRequested);
        }

        //get states from campafin model, create fightinput data and start standard battle process
        private void StartCampaignProgress()
        {
            // The stage is read once and used for analytics, the definition lookup and the view
            // data, so all three refer to the same stage.
            int currentStage = GameContext.CampaignModelReadOnly.CurrentStage;
            LogMethod(string.Format("CampaignFightBehaviour.StartCampaignProgress stageId:{0}", currentStage));

            PresentationContext.AnalyticsProvider.CampaignStageStart(currentStage);

            var reqInput = new CampaignStageStartInput();
            AddCommand(reqInput, false);

            // The definition key is the stage number as a string, e.g. stage 12 uses "12"; the
            // same string becomes CurrentStageId.
            CampaignDefData campaignDefData = DefinitionsModel.CampaignDefModel.GetDefinition(currentStage.ToString(), false);
            FightViewDataProvider.CurrentStageId = currentStage.ToString();
            FightViewDataProvider.FightsOffsetId = campaignDefData.fights_offsets_id;
            FightViewDataProvider.BackgroundId = campaignDefData.backgrounds;
            // The left side is the player's campaign squad and the right side the enemies for
            // CurrentStageId, so that id must be assigned first.
            FightViewDataProvider.LeftFightTeam = FightUtils.GetPlayersFightTeam(GameContext.CampaignModelReadOnly.Squad);
            FightViewDataProvider.RightFightTeam = FightUtils.GetCampaignEnemies(FightViewDataProvider.CurrentStageId);

            // The fight flow starts only after every FightViewDataProvider field for the stage is
            // set.
            StateMachine.StartStateMachine(FightState.Start);
        }

        private void OnStageEnded(StageEndedEvent evt)
        {
            // Stage-ended events from other core loops are ignored.
            if (evt.CoreLoop != CoreLoop)
                return;

            // The next stage is started through a zero-delay DelayedCall rather than directly from
            // inside this event handler.
            DelayedCall.To(StartCampaignProgress, 0f);
        }

        /// <summary>
        /// Loot counts as full only when no reward can be added and at least one reward is already
        /// held; with CanAddReward false and an empty list it returns false.
        /// </summary>
        private bool IsLootFull()
        {
            var hasReward = GameContext.CampaignModelReadOnly.CanAddReward();
            if (!hasReward)
            {
                var rewards = GameContext.CampaignModelReadOnly.GetRewards();
                if (rewards.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private List<Reward> GetOneTimeRewards()
        {
            int currentStage = GameContext.CampaignModelReadOnly.CurrentStage;
            ICampaignModel campaignModel = GameContext.CampaignModelReadOnly;
            var rewards = campaignModel.GetOneTimeRewardsForStage(currentStage);
            var isLootFull = IsLootFull();
            // Every one-time reward is announced, each flagged with whether it can be added.
            foreach (var reward in rewards)
            {
                EventAggregator.Trigger(new OnRewardEvent
                {
                    CoreLoop = CoreLoop, Reward = reward, UnitView = null, CanAddReward = !isLootFull
                });
            }
            // When loot is full the rewards are still announced but none are passed on, so the
            // stage-won command gets an empty list.
            if (isLootFull)
            {
                return new List<Reward>();
            }
            return rewards;
        }

        private void OnLastFightInStageWon(LastFightInStageWonEvent evt)
        {
            // Events from other core loops are ignored, as in OnFightLost.
            if (evt.CoreLoop != CoreLoop)
                return;

            LogMethod("CampaignFightBehaviour.OnLastFightInStageWon");

            // By the time this command is queued, GetOneTimeRewards has already fired its reward
            // events.
            var reqInput = new CampaignStageWonInput
            {
                Rewards = GetOneTimeRewards()
            };
            AddCommand(reqInput, false);
        }

        private void OnFightLost(FightLostEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
                return;

            LogMethod("CampaignFightBehaviour.OnFightLost");

            // A lost fight queues the stage-lost command with no extra data.
            var reqInput = new CampaignStageLostInput();
            AddCommand(reqInput, false);
        }
    }
}
