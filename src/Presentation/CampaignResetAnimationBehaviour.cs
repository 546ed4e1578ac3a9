/*
 * Self-timed popup for the campaign reset animation: once opened, even through properties of an
 * unknown type, it waits a DelayedCall delay of 4, deactivates its view, then after a further
 * delay of 1 unloads its own scene by the popup's enum name.
 */
using DG.Tweening;

namespace DalleMex.Presentation {
    public class CampaignResetAnimationBehaviour : PopupBehaviour<CampaignResetAnimationBehaviour.CampaignResetAnimationBehaviourProperties> {

	    public class CampaignResetAnimationBehaviourProperties : PopupProperties {
	    }

		public override void OnGameContextReady() {
			base.OnGameContextReady();
			PopupId = Popup.CampaignResetAnimation;
		}
		public override void OpenWithUnknownProperties( UnknownPopupProperties properties ) {
			base.OpenWithUnknownProperties(properties);
			// The incoming properties are ignored; an empty properties object is used instead.
			ActivateView( new CampaignResetAnimationBehaviourProperties() );
		}
		protected override void OnActivateStarted(CampaignResetAnimationBehaviourProperties properties) {
			base.OnActivateStarted(properties);

			ShowNoCurrencies();

			DelayedCall.To( OnShakeCompleted, 4 );
		}

		private void OnShakeCompleted() {
			DeactivateView( false );
			DelayedCall.To(Unload, 1);
		}

		private void Unload() {
			PresentationContext.ScenesLoader.Unload( Popup.CampaignResetAnimation.ToString() );
		}
	}
}
