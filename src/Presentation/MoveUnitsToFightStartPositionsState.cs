namespace DalleMex.Presentation
{
    /// <summary>
    /// Runs the current squads to their fight positions and waits until UnitsComponent reports
    /// that all of them have arrived. After a won wave the left team goes right, to the next fight
    /// position.
    /// </summary>
    public class MoveUnitsToFightStartPositionsState : FightStateBase
    {
        public override void Enter()
        {
            // Registered before the trigger, in case every unit arrives at once.
            EventAggregator.Register<AllUnitsReachedStartPositionsEvent>(OnAllUnitsReachedStartPositions);
            EventAggregator.Trigger(new MoveUnitsToStartPositionsEvent
            {
                CoreLoop = CoreLoop,
                IsFirstWave = FightViewDataProvider.CurrentWaveLeft == 0 && FightViewDataProvider.CurrentWaveRight == 0,
                IsGoingRight = FightViewDataProvider.LastWaveWon,
                CurrentWaveLeft = FightViewDataProvider.CurrentWaveLeft,
                CurrentWaveRight = FightViewDataProvider.CurrentWaveRight
            });
        }

        public override void Exit()
        {
            EventAggregator.Unregister<AllUnitsReachedStartPositionsEvent>(OnAllUnitsReachedStartPositions);
        }

        private void OnAllUnitsReachedStartPositions(AllUnitsReachedStartPositionsEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            ApplyTransition(FightStateEvent.UnitsMovedToFightStartPositions);
        }
    }
}
