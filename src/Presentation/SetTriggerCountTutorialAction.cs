/*
 * Tutorial step that sets the trigger count of another tutorial action. The id names that action
 * and the next parameter gives the count.
 */
namespace DalleMex.Presentation
{
    public class SetTriggerCountTutorialAction : TutorialAction
    {
        private string _id;
        private int _count;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _id = id;
            _count = GetNextInt();
        }

        protected override void Execute()
        {
            base.Execute();

            var action = TutorialManager.GetAction(_id);

            // An id that TutorialManager cannot resolve is skipped silently, with no warning.
            if (action == null)
            {
                return;
            }

            action.SetTriggerCount(_count);
        }
    }
}
