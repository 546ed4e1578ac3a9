using System;

namespace DalleMex.FightCore
{
    /// <summary>
    /// An effect held by a unit's BuffManager. Its Value sits in Stats under StatName, which the
    /// manager reads as a flat, percentage or direct change of that stat; subclasses add scripted
    /// effects in OnAdded, OnRemoved and Update. BuffFactory fills it from the buff's data.
    /// </summary>
    public class Buff
    {
        private BuffData _data;
        /// <summary>
        /// Milliseconds left; a negative Duration keeps the buff until it is removed.
        /// </summary>
        private double _timeLeft;
        private bool _isPermanent;
        private Buff _parentBuff;

        /// <summary>
        /// Set by BuffManager while the buff is held, null otherwise.
        /// </summary>
        public Unit Unit { get; set; }
        public BuffManager BuffManager { get; set; }
        /// <summary>
        /// The skill that applied the buff; its Unit is the caster.
        /// </summary>
        public Skill Skill { get; private set; }
        public Stats Stats { get; private set; }

        public BuffType Type { get; private set; }
        public StatName StatName { get; private set; }
        public BuffStackingType StackingType { get; private set; }
        public bool IsAdditive { get; private set; }
        public bool IsPercentage { get; private set; }
        public bool IsDispellable { get; set; }
        public double Value { get; private set; }
        /// <summary>
        /// Milliseconds between ticks of a TickrateBuff.
        /// </summary>
        public double TickRate { get; private set; }

        public string Id
        {
            get { return _data.Id; }
        }

        public bool IsPositive
        {
            get { return _data.IsPositive; }
        }

        public bool IsCC
        {
            get { return _data.IsCC; }
        }

        public int StackLimit
        {
            get { return _data.StackLimit; }
        }

        protected BuffFactory BuffFactory
        {
            get { return Unit.Fight.BuffFactory; }
        }

        public Buff()
        {
            Stats = new Stats();
            Stats.SignalStatChanged.Add(OnStatChanged);
        }

        /// <summary>
        /// Empty Type, Stat and StackType in the data mean Buff, the skill's BuffValueStat and
        /// Override.
        /// </summary>
        public void SetData(BuffData data, BuffSkillData skillData, Skill skill, double value)
        {
            _data = data;
            Skill = skill;
            Type = string.IsNullOrEmpty(data.Type) ? BuffType.Buff : FightUtils.ToEnum<BuffType>(data.Type);
            StatName = string.IsNullOrEmpty(data.Stat) ? skillData.BuffValueStat : FightUtils.ToEnum<StatName>(data.Stat);
            StackingType = string.IsNullOrEmpty(data.StackType) ? BuffStackingType.Override : FightUtils.ToEnum<BuffStackingType>(data.StackType);
            IsDispellable = data.IsDispellable;
            IsAdditive = skillData.Additive;
            IsPercentage = skillData.ValueIsPercentage;
            TickRate = skillData.TickRate;
            Value = value;
            _timeLeft = skillData.Duration;
            _isPermanent = skillData.Duration < 0;
            Stats.Set(StatName, value);
        }

        public bool HasTag(string tag)
        {
            return _data.Tags != null && _data.Tags.Contains(tag);
        }

        /// <summary>
        /// Compares the size of the values, so -0.5 is stronger than -0.3.
        /// </summary>
        public bool IsStrongerThan(Buff other)
        {
            return Math.Abs(Value) > Math.Abs(other.Value);
        }

        /// <summary>
        /// The buff then leaves its unit once the parent is no longer held.
        /// </summary>
        public void SetParentBuff(Buff parentBuff)
        {
            _parentBuff = parentBuff;
        }

        public virtual void OnAdded()
        {
        }

        public virtual void OnRemoved()
        {
        }

        /// <summary>
        /// Counts the duration down and removes the buff when it runs out, which clears Unit.
        /// </summary>
        public virtual void Update(double deltaTime)
        {
            if (_parentBuff != null && _parentBuff.BuffManager == null)
            {
                BuffManager.RemoveOneStack(this);
                return;
            }

            if (_isPermanent)
            {
                return;
            }

            _timeLeft -= deltaTime;
            if (_timeLeft <= 0)
            {
                BuffManager.RemoveOneStack(this);
            }
        }

        /// <summary>
        /// A change of the buff's own stats, as a shield wearing down, must reach the unit's
        /// cached totals.
        /// </summary>
        private void OnStatChanged(StatName statName)
        {
            if (Unit != null)
            {
                Unit.InvalidateStatCache(statName);
            }
        }
    }
}
