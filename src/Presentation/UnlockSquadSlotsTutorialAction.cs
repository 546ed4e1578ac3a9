/*
 * Tutorial step that unlocks squad selection slots given in one comma-separated parameter by
 * publishing an UnlockSquadSlotsEvent. It mirrors LockSquadSlotsTutorialAction but carries no
 * reason, icon or text.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class UnlockSquadSlotsTutorialAction : TutorialAction
    {
        private List<int> _slots;

        protected override void ParseParameters(string id, List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            // The id is ignored, and the slot list is the first parameter.
            _slots = ParseUtils.GetIntListFromCommaString(GetNextString());
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new SquadSelectionBehaviour.UnlockSquadSlotsEvent
            {
                Slots = _slots
            });
        }
    }
}
