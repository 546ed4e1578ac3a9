using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Finishes a skipped stage at once: the waves still to fight are calculated without views,
    /// from the current waves on, and the stage result is raised as after a shown stage.
    /// </summary>
    public class StageFinishInstantState : FightStateBase
    {
        public override void Enter()
        {
            var provider = FightViewDataProvider;

            // A fight left unfinished by the skip is fought again from its start.
            if (provider.FightDatas.Count > 0 && !provider.FightDatas[provider.FightDatas.Count - 1].IsFinished)
            {
                provider.FightDatas.RemoveAt(provider.FightDatas.Count - 1);
            }

            while (provider.CurrentWaveLeft < provider.TotalWavesLeft && provider.CurrentWaveRight < provider.TotalWavesRight)
            {
                var fightData = FightUtils.CalculateFight(
                    provider.CurrentStageId + " " + (provider.CurrentWaveRight + 1),
                    provider.FightSeedIsRandom ? Random.Range(int.MinValue, int.MaxValue) : provider.FightSeed,
                    provider.FightsOffsetId,
                    provider.CurrentFightPositionIndex,
                    provider.LeftFightTeam,
                    provider.RightFightTeam,
                    provider.CurrentWaveLeft,
                    provider.CurrentWaveRight);
                provider.FightDatas.Add(fightData);

                if (fightData.IsWon)
                {
                    provider.CurrentWaveRight++;
                    provider.CurrentFightPositionIndex++;
                }
                else
                {
                    provider.CurrentWaveLeft++;
                    provider.CurrentFightPositionIndex--;
                }
            }

            provider.LastStageFinished = true;
            provider.LastStageWon = provider.CurrentWaveRight >= provider.TotalWavesRight;

            if (provider.LastStageWon)
            {
                EventAggregator.Trigger(new StageWonEvent { CoreLoop = CoreLoop, StageId = provider.CurrentStageId });
            }
            else
            {
                EventAggregator.Trigger(new StageLostEvent { CoreLoop = CoreLoop, StageId = provider.CurrentStageId });
            }

            ApplyTransition(FightStateEvent.StageFinishedInstantly);
        }
    }
}
