/*
 * Tutorial step that asks the fight in one core loop to end. The step id is parsed as the
 * CoreLoop, and Execute publishes a FightEndRequestedEvent carrying it.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class FightEndTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            // The loop comes from the id itself, not from an extra parameter.
            _coreLoop = FightCore.FightUtils.ToEnum<CoreLoop>(id);
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new FightEndRequestedEvent
            {
                CoreLoop = _coreLoop
            });
        }
    }
}
