namespace DalleMex.Presentation
{
    /// <summary>
    /// Spawns the unit views of both teams; UnitsComponent does it within the trigger.
    /// </summary>
    public class SpawnUnitsState : FightStateBase
    {
        public override void Enter()
        {
            EventAggregator.Trigger(new SpawnFightUnits { CoreLoop = CoreLoop });
            ApplyTransition(FightStateEvent.UnitsSpawned);
        }
    }
}
