/*
 * Drives the presentation of a fight stage through a fixed graph of states, each a FightStateBase
 * keyed by a FightState value. The constructor registers the states and their event-to-next-state
 * transitions; Init must then be called to hand each state this machine and the fight behaviour,
 * and StartStateMachine enters the first state. After that, Update ticks only the current state
 * unless the simulation is paused, and ApplyTransition asks the current state where an event leads
 * and switches through GoToState, which exits the old state before entering the new one.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    public class FightBehaviourStateMachine
    {
        /// <summary>
        /// Holds default(FightState) until StartStateMachine runs; ApplyTransition refuses to act
        /// while it is the default or Invalid.
        /// </summary>
        private FightState _currentState;
        private readonly FightBaseBehaviour _fightBaseBehaviour;
        /// <summary>
        /// Keyed through FightStateComparer, which compares states directly and hashes each by its
        /// int value.
        /// </summary>
        private readonly Dictionary<FightState, FightStateBase> _stateMap = new Dictionary<FightState, FightStateBase>(new FightStateComparer());

        public FightBehaviourStateMachine(FightBaseBehaviour fightBaseBehaviour)
        {
            _fightBaseBehaviour = fightBaseBehaviour;

            // Main path: Start, SpawnBg, SpawnUnits, FadeIn, MoveUnitsToFightStartPosition,
            // StartWaveState, Fight, then FightWon to WaveWon or FightLost to WaveLost. A wave
            // result either loops back to MoveUnitsToFightStartPosition for the next wave or moves
            // on to StageWon or StageLost, then FadeOut and End.
            AddState(FightState.Start, new StartState());
            AddTransition(FightState.Start, FightStateEvent.Started, FightState.SpawnBg);

            AddState(FightState.SpawnBg, new SpawnBgState());
            AddTransition(FightState.SpawnBg, FightStateEvent.BgSpawned, FightState.SpawnUnits);

            AddState(FightState.SpawnUnits, new SpawnUnitsState());
            AddTransition(FightState.SpawnUnits, FightStateEvent.UnitsSpawned, FightState.FadeIn);

            AddState(FightState.FadeIn, new FadeInState());
            AddTransition(FightState.FadeIn, FightStateEvent.FadedIn, FightState.MoveUnitsToFightStartPosition);
            // Every state from FadeIn through StageLost except StartWaveState also accepts
            // SkipStageRequested, which leads to StageFinishInstant and from there straight to
            // End, bypassing FadeOut.
            AddTransition(FightState.FadeIn, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.MoveUnitsToFightStartPosition, new MoveUnitsToFightStartPositionsState());
            AddTransition(FightState.MoveUnitsToFightStartPosition, FightStateEvent.UnitsMovedToFightStartPositions, FightState.StartWaveState);
            AddTransition(FightState.MoveUnitsToFightStartPosition, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.StartWaveState, new StartWaveState());
            AddTransition(FightState.StartWaveState, FightStateEvent.WaveStarted, FightState.Fight);

            AddState(FightState.Fight, new FightStateState());
            AddTransition(FightState.Fight, FightStateEvent.FightWon, FightState.FightWon);
            AddTransition(FightState.Fight, FightStateEvent.FightLost, FightState.FightLost);
            AddTransition(FightState.Fight, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.FightWon, new FightWonState());
            AddTransition(FightState.FightWon, FightStateEvent.FightWonCompleted, FightState.WaveWon);
            AddTransition(FightState.FightWon, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.FightLost, new FightLostState());
            AddTransition(FightState.FightLost, FightStateEvent.FightLostCompleted, FightState.WaveLost);
            AddTransition(FightState.FightLost, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.WaveWon, new WaveWonState());
            AddTransition(FightState.WaveWon, FightStateEvent.GoToNextRightWave, FightState.MoveUnitsToFightStartPosition);
            AddTransition(FightState.WaveWon, FightStateEvent.LastWaveWon, FightState.StageWon);
            AddTransition(FightState.WaveWon, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.WaveLost, new WaveLostState());
            AddTransition(FightState.WaveLost, FightStateEvent.GoToNextLeftWave, FightState.MoveUnitsToFightStartPosition);
            AddTransition(FightState.WaveLost, FightStateEvent.LastWaveLost, FightState.StageLost);
            AddTransition(FightState.WaveLost, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.StageWon, new StageWonState());
            AddTransition(FightState.StageWon, FightStateEvent.StageWonCompleted, FightState.FadeOut);
            AddTransition(FightState.StageWon, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.StageLost, new StageLostState());
            AddTransition(FightState.StageLost, FightStateEvent.StageLostCompleted, FightState.FadeOut);
            AddTransition(FightState.StageLost, FightStateEvent.SkipStageRequested, FightState.StageFinishInstant);

            AddState(FightState.StageFinishInstant, new StageFinishInstantState());
            AddTransition(FightState.StageFinishInstant, FightStateEvent.StageFinishedInstantly, FightState.End);

            AddState(FightState.FadeOut, new FadeOutState());
            AddTransition(FightState.FadeOut, FightStateEvent.FadedOut, FightState.End);

            // Registered with no transitions, making End the terminal state of the graph.
            AddState(FightState.End, new EndState());
        }

        /// <summary>
        /// GoToState exits whatever state is registered under the current value, then enters
        /// startState; an unregistered startState still becomes current, but nothing is entered.
        /// </summary>
        public void StartStateMachine(FightState startState)
        {
            _fightBaseBehaviour.LogMethod($"{nameof(FightBehaviourStateMachine)}.{nameof(StartStateMachine)} {nameof(startState)}:{startState}");
            GoToState(startState);
        }

        /// <summary>
        /// Duplicates are logged and ignored, so the first instance registered for a state is kept.
        /// </summary>
        public void AddState(FightState state, FightStateBase instance)
        {
            if (_stateMap.ContainsKey(state))
            {
                Log.Error("State " + state + " is already in state machine");
                return;
            }

            _stateMap.Add(state, instance);
        }

        /// <summary>
        /// Only states present in the map at this call receive the machine and behaviour, so any
        /// AddState made later leaves that state uninitialised.
        /// </summary>
        public void Init()
        {
            foreach (var state in _stateMap.Values)
            {
                state.Init(this, _fightBaseBehaviour);
            }
        }

        /// <summary>
        /// Removing the current state is refused because Update and ApplyTransition look it up on
        /// every call.
        /// </summary>
        public void RemoveState(FightState state)
        {
            if (!_stateMap.ContainsKey(state))
            {
                Log.Error("State " + state + " is not in state machine");
                return;
            }

            if (_currentState == state)
            {
                Log.Error("Can't remove current state, state: " + state);
                return;
            }

            _stateMap.Remove(state);
        }

        /// <summary>
        /// Transitions live on the from-state's own object, so that state must be added first;
        /// otherwise the call only logs an error.
        /// </summary>
        public void AddTransition(FightState from, FightStateEvent when, FightState to)
        {
            if (_stateMap.ContainsKey(from))
            {
                _stateMap[from].AddTransition(when, to);
            }
            else
            {
                Log.Error("Cannot AddTransition to state that was not added! state:" + from + ", transition:" + when);
            }
        }

        public void RemoveTransition(FightState from, FightStateEvent when)
        {
            if (_stateMap.ContainsKey(from))
            {
                _stateMap[from].RemoveTransition(when);
            }
            else
            {
                Log.Error("Cannot RemoveTransition from state that was not added! state:" + from + ", transition:" + when);
            }
        }

        /// <summary>
        /// Does nothing while the view data provider reports the fight simulation as paused, or
        /// when the current state has no registered instance.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (_fightBaseBehaviour.FightViewDataProvider.IsFightSimulationPaused)
            {
                return;
            }

            var state = GetState(_currentState);

            if (state == null)
            {
                return;
            }

            state.Update(deltaTime);
        }

        /// <summary>
        /// Example: while in Fight, FightWon resolves to the FightWon state, which is then entered.
        /// An event that the current state maps to Invalid leaves the machine where it is and logs
        /// an error.
        /// </summary>
        public void ApplyTransition(FightStateEvent evt)
        {
            // Catches events that arrive before StartStateMachine, while _currentState still holds
            // its default.
            if (_currentState == default(FightState) || _currentState == FightState.Invalid)
            {
                Log.Warning("State machine in wrong state: " + _currentState);
                return;
            }

            var nextStateForCurrentTransition = GetState(_currentState).ApplyEvent(evt);
            if (nextStateForCurrentTransition == FightState.Invalid)
            {
                Log.Error("Invalid state transition from " + _currentState + " using " + evt);
            }
            else
            {
                GoToState(nextStateForCurrentTransition);
            }
        }

        /// <summary>
        /// Exit runs on the old state before _currentState changes and Enter runs after it, so a
        /// state's Enter already sees itself as current.
        /// </summary>
        private void GoToState(FightState state)
        {
            var oldState = GetState(_currentState);

            if (oldState != null)
            {
                oldState.Exit();
            }

            _currentState = state;

            var nextState = GetState(_currentState);

            if (nextState != null)
            {
                nextState.Enter();
            }
        }

        /// <summary>
        /// Returns null for an unregistered state, so callers skip Enter, Exit or Update instead of
        /// failing.
        /// </summary>
        private FightStateBase GetState(FightState state)
        {
            return _stateMap.ContainsKey(state) ? _stateMap[state] : null;
        }

        /// <summary>
        /// Equality is plain enum equality and the hash is the enum's int value; for example, a
        /// state whose value is 5 hashes to 5.
        /// </summary>
        public struct FightStateComparer : IEqualityComparer<FightState>
        {
            public bool Equals(FightState x, FightState y)
            {
                return x == y;
            }

            public int GetHashCode(FightState obj)
            {
                return (int) obj;
            }
        }
    }
}
