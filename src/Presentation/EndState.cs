using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Ends the stage: raises StageEndedEvent, lets the squads forget their pooled views and
    /// resets the view data for the next StartStage. With a random seed the next stage gets a
    /// new one.
    /// </summary>
    public class EndState : FightStateBase
    {
        public override void Enter()
        {
            var provider = FightViewDataProvider;

            // A stage that has already ended, with no stage started since, is not ended again.
            if (string.IsNullOrEmpty(provider.CurrentStageId))
            {
                return;
            }

            EventAggregator.Trigger(new StageEndedEvent { CoreLoop = CoreLoop });

            // UnitsComponent has returned the views to the pool on StageEndedEvent.
            ClearUnitViews(provider.LeftFightTeam);
            ClearUnitViews(provider.RightFightTeam);

            if (provider.FightSeedIsRandom)
            {
                provider.FightSeed = Random.Range(int.MinValue, int.MaxValue);
            }

            provider.Reset();
        }

        private static void ClearUnitViews(FightTeam fightTeam)
        {
            if (fightTeam == null)
            {
                return;
            }

            foreach (var squad in fightTeam.Squads)
            {
                squad.UnitViews.Clear();
            }
        }
    }
}
