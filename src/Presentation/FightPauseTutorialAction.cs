/*
 * Tutorial step that pauses the fight in the core loop named by the step id. It does this by
 * publishing a PauseRequestedEvent with Pause set to true.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class FightPauseTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _coreLoop = FightCore.FightUtils.ToEnum<CoreLoop>(id);
        }

        protected override void Execute()
        {
            base.Execute();

            // FightUnpauseTutorialAction sends the same event type, and the two steps differ only
            // in this flag.
            EventAggregator.Trigger(new PauseRequestedEvent
            {
                CoreLoop = _coreLoop,
                Pause = true
            });
        }
    }
}
