/*
 * Passive skill that applies its configured buffs whenever its trigger fires. SetData hands the
 * parsed buff entries to a BuffComponent. AddToUnit builds TriggerData from the data fields and
 * initialises the TriggerComponent, and Update advances the trigger each frame. On a trigger the
 * buffs go to the event's target, with the event's skill as source, and then Use is called on that
 * target.
 */
using System;

namespace DalleMex.FightCore
{
    public class TriggerBuffSkill : Skill, IPassiveSkill
    {
        private TriggerBuffSkillData _data;

        private readonly BuffComponent _buffComponent = new BuffComponent();
        private readonly TriggerComponent _triggerComponent = new TriggerComponent();

        private Unit _lastDamageReceivedFrom;
        private Unit _lastDamageDealtTo;
        private Unit _lastHealingReceivedFrom;
        private Unit _lastHealingDealtTo;
        private Unit _lastDeadFriend;

        public override void SetData(SkillData data)
        {
            base.SetData(data);

            _data = data as TriggerBuffSkillData;

            // A wrong data type throws, so the skill cannot reach AddToUnit without buff data.
            if (_data == null)
            {
                throw new Exception("TriggerBuffSkill.SetData wrong data: " + data);
            }

            var buffDistribution = _data.BuffDistribution.ToEnum<BuffDistribution>();
            _buffComponent.Init(this, _data.BuffSkillDatas, buffDistribution);
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);

            // Enum-like fields are names converted here; both status fields are comma-separated
            // lists turned into sets.
            var triggerData = new TriggerData
            {
                _trigger = _data.Trigger.ToEnum<Trigger>(),
                _triggerDelay = _data.TriggerDelay,
                _triggerLimit = _data.TriggerLimit,
                _triggerSkillType = _data.TriggerSkillType.ToEnum<TriggerSkillType>(),
                _triggerTarget = _data.TriggerTarget.ToEnum<TriggerTarget>(),
                _triggerSource = _data.TriggerSource.ToEnum<TriggerSource>(),
                _triggerTargetStatus = _data.TriggerTargetStatus.GetHashSetFromCommaString<TriggerStatus>(),
                _triggerSourceStatus = _data.TriggerSourceStatus.GetHashSetFromCommaString<TriggerStatus>(),
                _triggerValue = _data.TriggerValue
            };
            // The handler is attached before the component is initialised.
            _triggerComponent.Triggered += TriggerComponentOnTriggered;
            _triggerComponent.Init(this, triggerData);
        }

        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            // The trigger component gets elapsed time only through this call.
            _triggerComponent.Update(deltaTime);
        }

        private void TriggerComponentOnTriggered(object sender, TriggerComponent.TriggeredEventArgs e)
        {
            // Buffs are applied before Use is called on the same target.
            _buffComponent.ProcessBuffSkillData(e.Target, e.Skill);
            Use(e.Target);
        }
    }
}
