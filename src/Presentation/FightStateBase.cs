using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Presentation
{
    /// <summary>
    /// One state of the fight presentation flow. It maps events to next states and reaches the
    /// fight view through the FightBaseBehaviour given in Init.
    /// </summary>
    public abstract class FightStateBase
    {
        private readonly Dictionary<FightStateEvent, FightState> _transitions = new Dictionary<FightStateEvent, FightState>();
        private float _waitLeft;
        private bool _isWaiting;

        protected FightBehaviourStateMachine StateMachine { get; private set; }
        protected FightBaseBehaviour FightBaseBehaviour { get; private set; }

        protected FightViewDataProvider FightViewDataProvider => FightBaseBehaviour.FightViewDataProvider;
        protected EventAggregator EventAggregator => FightBaseBehaviour.Context.EventAggregator;
        protected CoreLoop CoreLoop => FightBaseBehaviour.CoreLoop;

        public void Init(FightBehaviourStateMachine stateMachine, FightBaseBehaviour fightBaseBehaviour)
        {
            StateMachine = stateMachine;
            FightBaseBehaviour = fightBaseBehaviour;
        }

        /// <summary>
        /// A second transition for the same event replaces the first.
        /// </summary>
        public void AddTransition(FightStateEvent evt, FightState state)
        {
            _transitions[evt] = state;
        }

        public void RemoveTransition(FightStateEvent evt)
        {
            _transitions.Remove(evt);
        }

        /// <summary>
        /// Returns FightState.Invalid when this state has no transition for the event.
        /// </summary>
        public FightState ApplyEvent(FightStateEvent evt)
        {
            FightState state;
            return _transitions.TryGetValue(evt, out state) ? state : FightState.Invalid;
        }

        public virtual void Enter()
        {
        }

        public virtual void Exit()
        {
        }

        /// <summary>
        /// Counts the wait down; OnWaited runs once when it is over.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            if (!_isWaiting)
            {
                return;
            }

            _waitLeft -= deltaTime;
            if (_waitLeft <= 0)
            {
                _isWaiting = false;
                OnWaited();
            }
        }

        protected void Wait(float seconds)
        {
            _waitLeft = seconds;
            _isWaiting = true;
        }

        protected virtual void OnWaited()
        {
        }

        protected void ApplyTransition(FightStateEvent evt)
        {
            StateMachine.ApplyTransition(evt);
        }
    }
}
