/*
 * Tutorial step that shows a short speech line for one fighter in a fight. The id gives the core
 * loop, followed by slot, team side, text and display duration, all forwarded in a
 * FightSmallTalkRequested event.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class SmallTalkTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;
        private int _slot;
        private bool _isLeftTeam;
        private string _text;
        private float _duration;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _coreLoop = FightCore.FightUtils.ToEnum<CoreLoop>(id);
            _slot = GetNextInt();
            // Slot and side together pick the fighter, as in FightUseSkillTutorialAction.
            _isLeftTeam = GetNextBool();
            _text = GetNextString();
            _duration = GetNextFloat();
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new FightSmallTalkRequested
            {
                CoreLoop = _coreLoop,
                Slot = _slot,
                IsLeftTeam = _isLeftTeam,
                Text = _text,
                Duration = _duration
            });
        }
    }
}
