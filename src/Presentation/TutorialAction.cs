/*
 * Base for one tutorial step loaded from a definition. Init copies the trigger and action fields,
 * hands the raw parameter list to ParseParameters, then subscribes one handler chosen by the
 * trigger kind. Each handler checks the event against the trigger id and value and calls
 * OnTriggerTriggered, which requires the step's group to be enabled and a trigger count left
 * before it runs OnTriggerTriggeredDelayed, either at once or after the configured delay. That
 * method announces the step with a TutorialActionTriggeredEvent and calls Execute, which
 * subclasses override to do the step's work. Subclasses read their parameters in order through the
 * GetNext helpers and can issue game commands through AddCommand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class TutorialAction
    {
        private string _id;
        private string _group;
        protected EventAggregator EventAggregator;
        protected EventAggregator EventAggregatorGame;
        protected TutorialManager TutorialManager;
        
        protected PresentationContext PresentationContext;

        private List<string> _parameters = null;
        /// <summary>
        /// Read cursor into _parameters. Each GetNext call advances it, and ParseParameters resets
        /// it to 0.
        /// </summary>
        private int _parameterIndex;

        private TutorialTrigger _trigger;
        private string _triggerId;
        private string _triggerType;       
        private string _triggerValue;
        private float _triggerDelay;
        /// <summary>
        /// Remaining fires. A positive value counts down by one per fire, -1 means unlimited, and 0
        /// or any other negative value blocks firing.
        /// </summary>
        private int _triggerCount;
        /// <summary>
        /// Value from the definition, restored by SetDefaultTriggerCount when the group is enabled.
        /// </summary>
        private int _triggerCountDefault;
        
        private  string _action;
        private  string _actionId;
        private  string _parametersString;

        public TutorialAction()
        {
        }

        public void Init(TutorialManager tutorialManager, TutorialDefData tutorialDefData,
            EventAggregator eventAggregator, PresentationContext presentationContext)
        {
            _id = tutorialDefData.id;
            TutorialManager = tutorialManager;
            
            _group = tutorialDefData.group;
            EventAggregator = eventAggregator;
            PresentationContext = presentationContext;
            EventAggregatorGame = presentationContext.GameContext.EventAggregator;
            
            _trigger = tutorialDefData.Trigger;
            _triggerId = tutorialDefData.trigger_id;
            _triggerValue = tutorialDefData.trigger_value;
            _triggerDelay = tutorialDefData.trigger_delay;
            _triggerType = tutorialDefData.trigger_type;
            _triggerCount = _triggerCountDefault = tutorialDefData.trigger_count;
            
            _action = tutorialDefData.action;
            _actionId = tutorialDefData.action_id;
            // Kept only as text for the debug line built by GetLogString.
            _parametersString = FightCore.ParseUtils.GetStringFromListOfString(tutorialDefData.Parameters);

            // If parsing throws, the step is logged and left unregistered, so it never fires.
            try
            {
                ParseParameters(tutorialDefData.action_id, tutorialDefData.Parameters);
            }
            catch (Exception exception)
            {
                Log.Error("Failed to parse parameters for TutorialAction: " + tutorialDefData.id + " action: " + tutorialDefData.action + ", error: " + exception);
                return;
            }

            RegisterTrigger();
        }

        /// <summary>
        /// Subclasses override this to read their values through the GetNext helpers. The base only
        /// stores the list and rewinds the cursor, so an override that reads parameters must call
        /// it first, or the helpers have no list to read from.
        /// </summary>
        protected virtual void ParseParameters(string id, List<string> parameters)
        {
            _parameters = parameters;
            _parameterIndex = 0;
        }

        /// <summary>
        /// Blank or whitespace entries read as 0. Other entries parse with the invariant culture,
        /// so "1.5" is one and a half whatever the device locale. Reading past the end of the list
        /// throws.
        /// </summary>
        protected float GetNextFloat()
        {
            var parameter = _parameters[_parameterIndex++];
            return string.IsNullOrWhiteSpace(parameter) ? 0.0f : float.Parse(parameter, CultureInfo.InvariantCulture);
        }

        protected string GetNextString()
        {
            return _parameters[_parameterIndex++];
        }

        /// <summary>
        /// Blank entries read as 0. Unlike GetNextFloat, this parses with the current culture.
        /// </summary>
        protected int GetNextInt()
        {
            var parameter = _parameters[_parameterIndex++];
            return string.IsNullOrWhiteSpace(parameter) ? 0 : int.Parse(parameter);
        }

        protected T GetNextEnum<T>()
        {
            return FightCore.FightUtils.ToEnum<T>(_parameters[_parameterIndex++]);
        }

        /// <summary>
        /// There is no blank handling here: the entry must be a text that bool.Parse accepts, such
        /// as "true" or "False".
        /// </summary>
        protected bool GetNextBool()
        {
            return bool.Parse(_parameters[_parameterIndex++]);
        }

        /// <summary>
        /// Sent on the presentation context's aggregator each time the step actually runs, just
        /// before Execute.
        /// </summary>
        public struct TutorialActionTriggeredEvent:IEvent
        {
            public string ActionId;
            public string TriggerType;
            public string StepGroup;
        }

        /// <summary>
        /// Subscribes exactly one handler for the definition's trigger. Hero and player level-ups
        /// come from the game context's aggregator; all other triggers come from the aggregator
        /// passed to Init. An unhandled trigger only logs, which leaves the step inert.
        /// </summary>
        private void RegisterTrigger()
        {
            switch (_trigger)
            {
                case TutorialTrigger.CustomAction:
                    EventAggregator.Register<TutorialCustomTriggerEvent>(OnCustomTrigger);
                    break;
                case TutorialTrigger.NewGameStart:
                    EventAggregator.Register<NewGameStartEvent>(OnNewGameStart);
                    break;
                case TutorialTrigger.GameStart:
                    EventAggregator.Register<GameStartEvent>(OnGameStart);
                    break;
                case TutorialTrigger.LoopOpened:
                    EventAggregator.Register<OnLoopOpenCompletedEvent>(OnCoreLoopOpened);
                    break;
                case TutorialTrigger.LoopClose:
                    EventAggregator.Register<OnLoopCloseStartedEvent>(OnCoreLoopCloseStarted);
                    break;
                case TutorialTrigger.LoopClosed:
                    EventAggregator.Register<OnLoopCloseCompletedEvent>(OnCoreLoopClosed);
                    break;
                case TutorialTrigger.PopupOpen:
                    EventAggregator.Register<OnPopupOpenStartedEvent>(OnPopupOpenStarteded);
                    break;
                case TutorialTrigger.PopupOpened:
                    EventAggregator.Register<OnPopupOpenCompletedEvent>(OnPopupOpenCompleted);
                    break;
                case TutorialTrigger.PopupClose:
                    EventAggregator.Register<OnPopupCloseStartedEvent>(OnPopupCloseStarted);
                    break;
                case TutorialTrigger.PopupClosed:
                    EventAggregator.Register<OnPopupCloseCompletedEvent>(OnPopupClosed);
                    break;

                case TutorialTrigger.FightWaveWon:
                    EventAggregator.Register<WaveWonEvent>(OnFightWaveWon);
                    break;
                case TutorialTrigger.FightStageWon:
                    EventAggregator.Register<StageWonEvent>(OnFightStageWon);
                    break;
                case TutorialTrigger.FightStageLost:
                    EventAggregator.Register<StageLostEvent>(OnFightStageLost);
                    break;
                case TutorialTrigger.FightBossHpBelow:
                    EventAggregator.Register<BossHpSlider.BossDamageReceivedEvent>(OnBossDamageReceived);
                    break;
                case TutorialTrigger.HeroAddedToSquad:
                    EventAggregator.Register<SquadSelectionBehaviour.HeroAddedToSquad>(OnHeroAddedToSquad);
                    break;
                case TutorialTrigger.HeroRemovedFromSquad:
                    EventAggregator.Register<SquadSelectionBehaviour.HeroRemovedFromSquad>(OnHeroRemovedFromSquad);
                    break;
                case TutorialTrigger.HeroLeveledUp:
                    EventAggregatorGame.Register<HeroModel.HeroLevelUpedEvent>(OnHeroLeveledUp);
                    break;
                case TutorialTrigger.ButtonClicked:
                    EventAggregator.Register<ButtonElement.ClickedEvent>(OnButtonClicked);
                    break;
                case TutorialTrigger.PlayerLevelUp:
                    EventAggregatorGame.Register<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
                    break;
                
                default:
                    Log.Warning("TutorialAction.RegisterTrigger is not handling Trigger: " + _trigger);
                    break;
            }
        }

        private void OnPlayerLevelUp(PlayerModel.OnPlayerLevelUpEvent evt)
        {
            // The trigger value holds the exact player level to react to; for example, "5" fires
            // on reaching level 5 only.
            if (evt.NewLevel == int.Parse(_triggerValue))
            {
                OnTriggerTriggered();
            }
        }

        private void OnButtonClicked(ButtonElement.ClickedEvent evt)
        {
            // Both the button name and the scene must match, against the trigger id and the
            // trigger value respectively.
            if (evt.Name == _triggerId && evt.Scene == _triggerValue)
            {
                OnTriggerTriggered();
            }
        }

        private void OnHeroAddedToSquad(SquadSelectionBehaviour.HeroAddedToSquad evt)
        {
            // A blank trigger id matches any hero.
            if (string.IsNullOrWhiteSpace(_triggerId) || evt.HeroData.GetDefinition().id == _triggerId)
            {
                OnTriggerTriggered();
            }
        }

        private void OnHeroRemovedFromSquad(SquadSelectionBehaviour.HeroRemovedFromSquad evt)
        {
            if (string.IsNullOrWhiteSpace(_triggerId) || evt.HeroData.GetDefinition().id == _triggerId)
            {
                OnTriggerTriggered();
            }
        }

        private void OnHeroLeveledUp(HeroModel.HeroLevelUpedEvent evt)
        {
            if (string.IsNullOrWhiteSpace(_triggerId) || evt.HeroData.GetDefinition().id == _triggerId)
            {
                // The hero id and level filters are independent, and either may be blank to match
                // all. With the id set and a value of "3", the step fires only when that hero
                // reaches level 3.
                if (string.IsNullOrWhiteSpace(_triggerValue) || evt.HeroData.GetLevel() == int.Parse(_triggerValue))
                {
                    OnTriggerTriggered();
                }
            }
        }

        private void OnBossDamageReceived(BossHpSlider.BossDamageReceivedEvent evt)
        {
            // The trigger id names the core loop and the trigger value is the relative HP
            // threshold, parsed with the invariant culture. For example, a value of "0.5" fires on
            // every damage event at or below 0.5, subject to the trigger count.
            if (evt.CoreLoop == FightCore.FightUtils.ToEnum<CoreLoop>(_triggerId) && evt.RelativeHp <= float.Parse(_triggerValue, CultureInfo.InvariantCulture))
            {
                OnTriggerTriggered();
            }
        }

        private void OnNewGameStart(NewGameStartEvent evt)
        {
            OnTriggerTriggered();
        }

        private void OnGameStart(GameStartEvent evt)
        {
            OnTriggerTriggered();
        }

        private void OnFightStageWon(StageWonEvent evt)
        {
            // The trigger id names the core loop and the trigger value is the stage id; both must
            // match.
            if (evt.CoreLoop == _triggerId.ToEnum<CoreLoop>() && evt.StageId == _triggerValue)
            {
                OnTriggerTriggered();
            }
        }

        private void OnFightStageLost(StageLostEvent evt)
        {
            if (evt.CoreLoop == _triggerId.ToEnum<CoreLoop>() && evt.StageId == _triggerValue)
            {
                OnTriggerTriggered();
            }
        }

        private void OnFightWaveWon(WaveWonEvent evt)
        {
            // The trigger value is the wave number as an integer.
            if (evt.CoreLoop == _triggerId.ToEnum<CoreLoop>() && evt.Wave == int.Parse(_triggerValue))
            {
                OnTriggerTriggered();
            }
        }

        private void OnPopupClosed(OnPopupCloseCompletedEvent evt)
        {
            // The popup handlers compare the event's popup with the trigger id read as a Popup
            // enum name; the loop handlers below do the same with CoreLoop.
            if (evt.PopupId == _triggerId.ToEnum<Popup>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnPopupCloseStarted(OnPopupCloseStartedEvent evt)
        {
            if (evt.PopupId == _triggerId.ToEnum<Popup>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnPopupOpenStarteded(OnPopupOpenStartedEvent evt)
        {
            if (evt.PopupId == _triggerId.ToEnum<Popup>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnPopupOpenCompleted(OnPopupOpenCompletedEvent evt)
        {
            if (evt.PopupId == _triggerId.ToEnum<Popup>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnCoreLoopClosed(OnLoopCloseCompletedEvent evt)
        {
            if (evt.CoreLoop == _triggerId.ToEnum<CoreLoop>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnCoreLoopCloseStarted(OnLoopCloseStartedEvent evt)
        {
            if (evt.CoreLoop == _triggerId.ToEnum<CoreLoop>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnCoreLoopOpened(OnLoopOpenCompletedEvent evt)
        {
            if (evt.CoreLoop == _triggerId.ToEnum<CoreLoop>())
            {
                OnTriggerTriggered();
            }
        }

        private void OnCustomTrigger(TutorialCustomTriggerEvent evt)
        {
            // Custom triggers match the trigger id by plain string comparison.
            if (evt.TriggerAction == _triggerId)
            {
                OnTriggerTriggered();
            }
        }

        private void OnTriggerTriggered()
        {
            // Group state is read from the tutorial model when the trigger arrives and is not
            // checked again when a delayed run executes.
            if (!TutorialManager.IsGroupEnabled(_group))
            {
                return;
            }
            // Example: a count of 2 lets the step fire twice and then drops every later trigger
            // until SetTriggerCount, AddTriggerCount or a group enable refills it. A count of -1
            // passes every time without being decremented.
            if (_triggerCount > 0 || _triggerCount == -1)
            {
                if (_triggerCount > 0)
                {
                    // The count is taken at trigger time, so a pending delayed run has already
                    // used up its count.
                    _triggerCount--;
                }
                Log.Debug(GetLogString());
                // Delays of 0.0001 seconds or less run immediately in the same call instead of
                // being scheduled.
                if (_triggerDelay <= 0.0001f)
                {
                    OnTriggerTriggeredDelayed();
                }
                else
                {
                    DelayedCall.To(OnTriggerTriggeredDelayed, _triggerDelay);
                }
            }
        }

        protected string GetLogString()
        {
            return "TUTORIAL " + _group + " " + _id + ", action: " + _action + " " + _actionId + ", triggered by" + _trigger + " " + _triggerId + " " + _triggerValue + " trigger count left:" + _triggerCount + ", params:" + _parametersString;
        }

        private void OnTriggerTriggeredDelayed()
        {
            PresentationContext.EventAggregator.Trigger(new TutorialActionTriggeredEvent {ActionId = _id, TriggerType = _triggerType, StepGroup = _group});
            Execute();
        }

        protected virtual void Execute()
        {
            
        }

        /// <summary>
        /// Passes the command input to the game context's command processor, with sendAsap
        /// forwarded unchanged.
        /// </summary>
        protected void AddCommand(ICommandInputData inputData, bool sendAsap = false)
        {
            PresentationContext.GameContext.CommandProcessor.Process(inputData, sendAsap);
        }

        public void SetTriggerCount(int count)
        {
            _triggerCount = count;
        }

        /// <summary>
        /// Adds to the current count as it stands. On an unlimited count of -1, adding 1 makes it
        /// 0, which blocks further fires.
        /// </summary>
        public void AddTriggerCount(int count)
        {
            _triggerCount += count;
        }

        public void SetDefaultTriggerCount()
        {
            _triggerCount = _triggerCountDefault;
        }
        
    }
}
