/*
 * Shows speech bubbles over fighting units. A request that already names a unit view gets a pooled
 * bubble at once. A request that names only a team and squad slot first asks for the unit in that
 * slot, and the bubble appears when the answer arrives, with the text and duration waiting in
 * fields until then.
 */
using DalleMex.FightCore;
using DalleMex.CatsApplication;

namespace DalleMex.Presentation
{
	public class SmallTalkComponent : FightComponentBehaviour
	{
		/// <summary>
		/// Hold the latest slot request's text and duration until OnRequestedUnitFound runs; a
		/// newer request overwrites them.
		/// </summary>
		private string _text;
		private float _duration;

		#region implemented abstract members of PixelUnityBehavior
		public override void OnGameContextReady ()
		{
			base.OnGameContextReady ();
		}

		protected override void RegisterEvents ()
		{
			base.RegisterEvents ();
			EventAggregator.Register<FightSmallTalkRequested> (OnSmallTalkRequested);
			EventAggregator.Register<FightUnitSmallTalkRequested> (OnUnitSmallTalkRequested);
		}

		protected override void UnregisterEvents ()
		{
			base.UnregisterEvents ();
			EventAggregator.Unregister<FightSmallTalkRequested> (OnSmallTalkRequested);
			EventAggregator.Unregister<FightUnitSmallTalkRequested> (OnUnitSmallTalkRequested);
		}

		#endregion

		private void OnSmallTalkRequested (FightSmallTalkRequested evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			_text = evt.Text;
			_duration = evt.Duration;
			// Subscribed before the request is triggered, so an answer raised during Trigger is
			// still caught; RegisterOnce drops the subscription after one answer.
			EventAggregator.RegisterOnce<RequestedUnitFoundEvent> (OnRequestedUnitFound);
			EventAggregator.Trigger (new RequestUnitInSlotEvent {
				CoreLoop = CoreLoop,
				IsLeftTeam = evt.IsLeftTeam,
				SquadSlotIndex = evt.Slot
			});
		}

		private void OnUnitSmallTalkRequested (FightUnitSmallTalkRequested evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			// Bubbles come from the pool under the unit bar container and get the unit view, text
			// and duration from the event itself.
			var unitBar = PresentationContext.Pools.Acquire<SmallTalkBubble> (FightBaseBehaviour.UnitBarContainer);
			unitBar.SetData (evt.UnitView, evt.Text, evt.Duration);
		}

		private void OnRequestedUnitFound (RequestedUnitFoundEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			var unitBar = PresentationContext.Pools.Acquire<SmallTalkBubble> (FightBaseBehaviour.UnitBarContainer);
			unitBar.SetData (evt.UnitView, _text, _duration);
		}
	}
}
