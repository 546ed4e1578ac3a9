/*
 * Starts a stage's view state from the two teams: counters and results are reset before
 * StageStartedEvent, so its handlers read the new stage's values.
 */
namespace DalleMex.Presentation
{
    /// <summary>
    /// Sets up the wave counters and boss flags of the stage given to the view, then raises
    /// StageStartedEvent.
    /// </summary>
    public class StartState : FightStateBase
    {
        public override void Enter()
        {
            FightViewDataProvider.CurrentWaveLeft = 0;
            FightViewDataProvider.CurrentWaveRight = 0;
            FightViewDataProvider.CurrentFightPositionIndex = 0;
            // One wave per squad; the wave states end the stage once a counter reaches its total.
            FightViewDataProvider.TotalWavesLeft = FightViewDataProvider.LeftFightTeam.Squads.Count;
            FightViewDataProvider.TotalWavesRight = FightViewDataProvider.RightFightTeam.Squads.Count;
            FightViewDataProvider.LastWaveWon = false;
            FightViewDataProvider.LastStageFinished = false;
            FightViewDataProvider.LastStageWon = false;
            FightViewDataProvider.IsBossStage = FightViewDataProvider.RightFightTeam.HasBoss();
            // The first right squad is the first wave fought, and it must exist, else Squads[0]
            // throws.
            FightViewDataProvider.IsBossWave = FightViewDataProvider.RightFightTeam.Squads[0].HasBoss();

            EventAggregator.Trigger(new StageStartedEvent { CoreLoop = CoreLoop });
            ApplyTransition(FightStateEvent.Started);
        }
    }
}
