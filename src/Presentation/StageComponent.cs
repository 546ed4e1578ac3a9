/*
 * Advances the wave counters in FightViewDataProvider on each fight won or lost in this
 * component's core loop, and announces when the last fight of the stage is won.
 */
using DalleMex.Common;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
	public class StageComponent : FightComponentBehaviour
	{
		#region implemented abstract members of PixelUnityBehavior

		protected override void RegisterEvents ()
		{
			base.RegisterEvents ();
			EventAggregator.Register<FightWonEvent> (OnFightWon);
			EventAggregator.Register<FightLostEvent> (OnFightLost);
		}

		protected override void UnregisterEvents ()
		{
			base.UnregisterEvents ();
			EventAggregator.Unregister<FightWonEvent> (OnFightWon);
			EventAggregator.Unregister<FightLostEvent> (OnFightLost);
		}

		#endregion

		private void OnFightWon (FightWonEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}

			// A win moves both the right-side wave and the position index forward.
			FightViewDataProvider.CurrentWaveRight++;

			FightViewDataProvider.CurrentFightPositionIndex++;

			// Starting from wave 0 with TotalWavesRight 3, the first two wins set IsBossWave from
			// squads 1 and 2; the third brings CurrentWaveRight to 3 and raises
			// LastFightInStageWonEvent instead.
			if (FightViewDataProvider.CurrentWaveRight >= FightViewDataProvider.TotalWavesRight) {
				EventAggregator.Trigger<LastFightInStageWonEvent> (new LastFightInStageWonEvent {
					CoreLoop = CoreLoop
				});
			} else {
				FightViewDataProvider.IsBossWave = FightViewDataProvider.RightFightTeam.Squads [FightViewDataProvider.CurrentWaveRight].HasBoss ();
			}

		}

		private void OnFightLost (FightLostEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			// A loss advances the left-side wave counter and moves the position index back one.
			FightViewDataProvider.CurrentWaveLeft++;

			FightViewDataProvider.CurrentFightPositionIndex--;
		}
	}
}
