/*
 * Tutorial step that switches on the gacha override for the gacha named by the step id. It
 * publishes a GachaOverrideRequestedEvent with Override true.
 */
using static DalleMex.Presentation.GachaOverrider;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.FightCore;
using DalleMex.Presentation;

namespace DalleMex.Presentation
{
    public class ForceSummonTutorialAction : TutorialAction
    {
        private Gacha _gacha;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _gacha = FightCore.FightUtils.ToEnum<Gacha>(id);
        }

        protected override void Execute()
        {
            base.Execute();

            // This goes through PresentationContext.EventAggregator rather than the
            // EventAggregator member used by the other steps.
            PresentationContext.EventAggregator.Trigger(new GachaOverrideRequestedEvent
            {
                GachaId = _gacha,
                Override = true
            });
        }
    }
}
