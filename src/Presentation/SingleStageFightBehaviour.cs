/*
 * Starts a single stage by writing its id, background, teams and offset id into the view data
 * provider, then entering the state machine at Start. While its events are registered, it forwards
 * stage-ended events from its own core loop to OnStageFinished, which is empty here so subclasses
 * can fill it.
 */
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class SingleStageFightBehaviour : FightBaseBehaviour
    {
        #region RegisterUnregisterEvents

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<StageEndedEvent>(OnStageEnded, HandlerPriority.Normal);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
        }

        #endregion

        public void StartStage(string stageId, string[] backgroundIds, FightTeam leftFightTeam, FightTeam righFightTeam, string fightOffsetId)
        {
            FightViewDataProvider.CurrentStageId = stageId;
            FightViewDataProvider.FightsOffsetId = fightOffsetId;
            // Only the first background id is used, so the array must be non-empty.
            FightViewDataProvider.BackgroundId = backgroundIds[0];
            FightViewDataProvider.LeftFightTeam = leftFightTeam;
            FightViewDataProvider.RightFightTeam = righFightTeam;

            StateMachine.StartStateMachine(FightState.Start);
        }

        private void OnStageEnded(StageEndedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            OnStageFinished(evt);
        }

        protected virtual void OnStageFinished(StageEndedEvent evt)
        {
        }
    }
}
