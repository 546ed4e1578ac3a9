/*
 * Tutorial step that resumes the fight in the core loop named by the step id. It publishes a
 * PauseRequestedEvent with Pause false and is the counterpart of FightPauseTutorialAction.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class FightUnpauseTutorialAction : TutorialAction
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

            EventAggregator.Trigger(new PauseRequestedEvent
            {
                CoreLoop = _coreLoop,
                Pause = false
            });
        }
    }
}
