/*
 * Tutorial step that makes one fighter use a given skill on a given target and then fires a custom
 * tutorial trigger. ParseParameters reads the loop from the id, then the caster slot, caster side,
 * skill id, target slot, target side and trigger name, in that order. Execute publishes the
 * request and then listens for FightUseSkillCompleted events. Events that differ in any of the six
 * request fields are ignored, and the first match unsubscribes and fires the trigger.
 */
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Presentation;
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class FightUseSkillTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;
        private int _slot;
        private bool _isLeftTeam;
        private string _skillId;
        private int _targetSlot;
        private bool _targetIsLeftTeam;
        private string _triggerAction;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _coreLoop = FightCore.FightUtils.ToEnum<CoreLoop>(id);
            _slot = GetNextInt();
            _isLeftTeam = GetNextBool();
            _skillId = GetNextString();
            _targetSlot = GetNextInt();
            _targetIsLeftTeam = GetNextBool();
            _triggerAction = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new FightUseSkillRequested
            {
                CoreLoop = _coreLoop,
                Slot = _slot,
                IsLeftTeam = _isLeftTeam,
                SkillId = _skillId,
                TargetSlot = _targetSlot,
                TargetIsLeftTeam = _targetIsLeftTeam
            });

            EventAggregator.Register<FightUseSkillCompleted>(OnFightUseSkillCompleted);
        }

        private void OnFightUseSkillCompleted(FightUseSkillCompleted evt)
        {
            // A completion from another fighter, skill or target leaves the listener in place. For
            // example, the same skill used from slot 2 while _slot is 1 is ignored.
            if (evt.IsLeftTeam == _isLeftTeam &&
                evt.TargetIsLeftTeam == _targetIsLeftTeam &&
                evt.CoreLoop == _coreLoop &&
                evt.SkillId == _skillId &&
                evt.Slot == _slot &&
                evt.TargetSlot == _targetSlot)
            {
                // Unregistering before firing means the trigger runs once for the matched
                // completion.
                EventAggregator.Unregister<FightUseSkillCompleted>(OnFightUseSkillCompleted);
                OnSkillUsed();
            }
        }

        private void OnSkillUsed()
        {
            EventAggregator.Trigger(new TutorialCustomTriggerEvent
            {
                TriggerAction = _triggerAction
            });
        }
    }
}
