/*
 * Tutorial step that locks squad selection slots by publishing a LockSquadSlotsEvent with the slot
 * list, reason, lock-icon flag and text. The id is not used; every value comes from the
 * parameters.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class LockSquadSlotsTutorialAction : TutorialAction
    {
        private List<int> _slots;
        private string _reason;
        private bool _showLockIcon;
        private string _text;

        protected override void ParseParameters(string id, List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            // The first parameter is a single comma-separated string of slot indexes, turned into
            // a list of ints.
            _slots = ParseUtils.GetIntListFromCommaString(GetNextString());
            _reason = GetNextString();
            _showLockIcon = GetNextBool();
            _text = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new SquadSelectionBehaviour.LockSquadSlotsEvent
            {
                Slots = _slots,
                Reason = _reason,
                ShowLockIcon = _showLockIcon,
                Text = _text
            });
        }
    }
}
