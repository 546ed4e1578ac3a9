/*
 * Tutorial step that opens the city location for the core loop in the step id, with or without
 * focusing the city on it. The one bool parameter chooses which of two CityBehaviour events is
 * published.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class OpenLoopTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;
        private bool _withCityFocus;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _coreLoop = FightCore.FightUtils.ToEnum<CoreLoop>(id);
            _withCityFocus = GetNextBool();
        }

        protected override void Execute()
        {
            base.Execute();

            // True sends OnLocationOpenRequestedEvent and false sends
            // OnLocationOpenWithoutFocusEvent; both events carry only the loop.
            if (_withCityFocus)
            {
                EventAggregator.Trigger(new CityBehaviour.OnLocationOpenRequestedEvent
                {
                    CoreLoop = _coreLoop
                });
            }
            else
            {
                EventAggregator.Trigger(new CityBehaviour.OnLocationOpenWithoutFocusEvent
                {
                    CoreLoop = _coreLoop
                });
            }
        }
    }
}
