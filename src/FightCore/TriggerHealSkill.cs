/*
 * Passive skill that heals a chosen unit when its trigger fires for one of the owner's skills.
 * SetData converts the data's names into enums, and AddToUnit initialises the trigger, targeting
 * and value components from them. Each firing passes only if the owner may use passive skills and
 * the triggering skill is the owner's and of the configured type. The targeting component then
 * picks the unit to heal. The heal is the value component's result for the event's source and that
 * unit, multiplied by Value.
 */
namespace DalleMex.FightCore
{
    public class TriggerHealSkill : Skill, IPassiveSkill
    {
        private TriggerHealSkillData _data;

        private ValueSource _valueSource;
        private StatName _valueStat;
        private BuffStatSource _statSource;
        private Target _target;
        private TargetModifier _targetModifier;

        /// <summary>
        /// Kept for the filter in OnTriggerTriggered.
        /// </summary>
        private TriggerSkillType _triggerSkillType;

        private Targeting _targeting;

        private readonly TriggerComponent _triggerComponent = new TriggerComponent();
        private readonly TargetingComponent _targetingComponent = new TargetingComponent();
        private readonly ValueComponent _valueComponent = new ValueComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as TriggerHealSkillData;

            // Unlike the sibling skills, wrong data only logs and returns, leaving _data null and
            // the enums at their defaults.
            if (_data == null)
            {
                Log.Error("Wrong data for TriggerHealSkill: " + data);
                return;
            }

            _valueSource = _data.ValueSource.ToEnum<ValueSource>();
            _valueStat = _data.ValueStat.ToEnum<StatName>();
            _statSource = _data.StatSource.ToEnum<BuffStatSource>();
            _target = _data.Target.ToEnum<Target>();
            _targetModifier = _data.TargetModifier.ToEnum<TargetModifier>();

            _triggerSkillType = _data.TriggerSkillType.ToEnum<TriggerSkillType>();

            _targeting = _data.Targeting.ToEnum<Targeting>();
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);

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
            // The handler is attached before the trigger component is initialised.
            _triggerComponent.Triggered += OnTriggerTriggered;
            _triggerComponent.Init(this, triggerData);
            _targetingComponent.Init(this, _target, _targetModifier, _targeting);
            _valueComponent.Init(this, _valueSource, _valueStat, _statSource);
        }

        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            // The trigger component gets elapsed time only through this call.
            _triggerComponent.Update(deltaTime);
        }

        private void OnTriggerTriggered(object sender, TriggerComponent.TriggeredEventArgs e)
        {
            // If the owner currently cannot use passive skills, the firing is dropped with no heal
            // and no Use.
            if (!Unit.Status.CanUsePassiveSkills)
            {
                return;
            }

            // Only events raised by this unit's own skills of the configured trigger type
            // continue.
            if (e.Skill.Unit == Unit && e.Skill.IsTriggerSkillType(_triggerSkillType))
            {
                // The target is chosen relative to the trigger target; a null result means no
                // heal.
                var target = _targetingComponent.GetTarget(e.Target);
                if (target != null)
                    ApplyOnUnit(target, e.Source, e.Target);
            }
        }
        private void ApplyOnUnit(Unit target, Unit source, Unit triggerTarget)
        {
            if (_data == null)
            {
                throw new System.Exception("TriggerHealSkill.ApplyOnUnit - _data is null");
            }

            if (target == null)
            {
                throw new System.Exception("TriggerHealSkill.ApplyOnUnit - target is null");
            }

            // Example: a component value of 300 with Value 0.2 heals 60.
            double val = _valueComponent.GetValue(source, target);

            //calc heal value
            val *= _data.Value;

            // Use follows the heal and is called on the healed unit.
            target.Heal(null, this, val);
            Use(target);
        }
    }
}
