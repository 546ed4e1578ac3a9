/*
 * Keeps the buffs of one unit in three lists chosen by how a buff's stat combines: flat additive,
 * additive percentage, and direct. Adds go through AddBuff's stacking rules into InternalAddBuff,
 * where listeners may veto before the buff is attached, given OnAdded and announced. Removals go
 * through RemoveOneStack, which calls OnRemoved, detaches the buff and announces the loss. Every
 * attach or removal invalidates the unit's cached value for the buff's stat, which the stat
 * getters at the end feed. Several queries return the fight's shared temporary list, which the
 * next such query overwrites.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class BuffManager
    {
        /// <summary>
        /// The owning unit. It must be set before adding or querying, since adds and temp-list
        /// queries reach Unit.Fight.
        /// </summary>
        public Unit Unit;
        /// <summary>
        /// Raised after each add through AddBuff and after each RemoveOneStack, but not by
        /// AddBuffSilent.
        /// </summary>
        public readonly Signal SignalBuffsChanged = new Signal();

        /// <summary>
        /// Additive buffs that are not percentages; their stat values are summed.
        /// </summary>
        private readonly List<Buff> _additiveList = new List<Buff>();
        /// <summary>
        /// Additive percentage buffs; each multiplies the base by 1 plus its value.
        /// </summary>
        private readonly List<Buff> _additivePercentageList = new List<Buff>();
        /// <summary>
        /// Non-additive buffs; the last one in the list that sets a stat decides it.
        /// </summary>
        private readonly List<Buff> _directList = new List<Buff>();

        /// <summary>
        /// Veto flag for the add in progress. It is reset to true before the before-receive event
        /// and cleared by any listener that answers false.
        /// </summary>
        private bool _canNextBuffBeAdded;
        /// <summary>
        /// Response channel handed to UnitBeforeReceiveBuff listeners; one instance is reused for
        /// every add.
        /// </summary>
        private readonly Signal<bool> _signalBeforeReceiveBuffResponse = new Signal<bool>();

        public BuffManager()
        {
            // Subscribed once here so every later add can collect answers through the same signal.
            _signalBeforeReceiveBuffResponse.Add(OnBeforeReceiveBuffResponse);
        }

        public void Update(double deltaTime)
        {
            // Walks each list from the end, so a buff that removes itself during its Update does
            // not shift the buffs still to be visited.
            for (var i = _additiveList.Count - 1; i >= 0; i--)
            {
                var buff = _additiveList[i];
                buff.Update(deltaTime);
            }

            for (var i = _additivePercentageList.Count - 1; i >= 0; i--)
            {
                var buff = _additivePercentageList[i];
                buff.Update(deltaTime);
            }

            for (var i = _directList.Count - 1; i >= 0; i--)
            {
                var buff = _directList[i];
                buff.Update(deltaTime);
            }
        }

        public bool AddBuff(Buff buff)
        {
            // Stacking rules compare buffs by Id. Any case that reaches InternalAddBuff returns
            // false if the add is vetoed.
            switch (buff.StackingType)
            {
                case BuffStackingType.Override:
                {
                    // Every existing buff with this Id is removed first, so if the new one is then
                    // vetoed the unit keeps neither.
                    RemoveBuff(buff.Id);
                    var result = InternalAddBuff(buff);
                    return result;
                }
                case BuffStackingType.OverrideIfStronger:
                {
                    // Only the first buff found with this Id is compared and replaced. It is
                    // removed before the new add, which can still be vetoed.
                    var oldBuff = GetBuff(buff.Id);
                    if (oldBuff != null)
                    {
                        if (buff.IsStrongerThan(oldBuff))
                        {
                            RemoveOneStack(oldBuff);
                            var result = InternalAddBuff(buff);
                            return result;
                        }

                        return false;
                    }
                    else
                    {
                        var result = InternalAddBuff(buff);
                        return result;
                    }
                }
                case BuffStackingType.Stack:
                {
                    // The add can still be vetoed, in which case this case reports false.
                    var result = InternalAddBuff(buff);
                    return result;
                }
                case BuffStackingType.StackWithLimit:
                {
                    var buffList = GetBuffs(buff.Id);
                    // Example: StackLimit 3 with three buffs of this Id present gives 3 < 3 false,
                    // so the new buff is rejected.
                    if (buffList.Count < buff.StackLimit)
                    {
                        var result = InternalAddBuff(buff);
                        return result;
                    }
                    else
                    {
                        return false;
                    }
                }
                case BuffStackingType.StackWithLimitThenOverrideWeakest:
                {
                    var buffList = GetBuffs(buff.Id);
                    if (buffList.Count < buff.StackLimit)
                    {
                        var result = InternalAddBuff(buff);
                        return result;
                    }

                    // The comparer ranks a stronger buff after a weaker one, so index 0 holds the
                    // weakest stack.
                    buffList.Sort(SortByStrengthAscending);
                    if (buff.IsStrongerThan(buffList[0]))
                    {
                        // The new stack goes in before the weakest is removed, and the weakest is
                        // removed only if the add was not vetoed.
                        var result = InternalAddBuff(buff);
                        if (result)
                        {
                            RemoveOneStack(buffList[0]);
                        }

                        return result;
                    }

                    return false;
                }
                default:
                    // A stacking type without a case here makes adding such a buff throw.
                    throw new Exception("Unhandled Buff stacking type: " + buff.StackingType);
            }
        }

        /// <summary>
        /// Attaches a buff with no veto, no OnAdded call, no events and no buffs-changed signal;
        /// only the stat cache is invalidated. Subscriptions a buff makes in OnAdded therefore do
        /// not happen.
        /// </summary>
        public void AddBuffSilent(Buff buff)
        {
            var buffList = GetListForBuff(buff);
            buffList.Add(buff);
            buff.BuffManager = this;
            buff.Unit = Unit;
            Unit.InvalidateStatCache(buff.StatName);
        }

        /// <summary>
        /// The veto is collected first. The buff then gets its manager and Unit before OnAdded,
        /// because OnAdded code reaches Unit.Fight. The stat cache is invalidated last.
        /// </summary>
        private bool InternalAddBuff(Buff buff)
        {
            _canNextBuffBeAdded = true;
            // Listeners such as Immune answer through the response signal; a single false answer
            // blocks the add.
            Unit.Fight.Events.UnitBeforeReceiveBuff.Dispatch(Unit, buff, _signalBeforeReceiveBuffResponse);
            if (!_canNextBuffBeAdded)
            {
                return false;
            }

            var buffList = GetListForBuff(buff);
            buffList.Add(buff);
            buff.BuffManager = this;
            buff.Unit = Unit;
            buff.OnAdded();
            Unit.Fight.Events.UnitReceivedBuff.Dispatch(Unit, buff);
            SignalBuffsChanged.Dispatch();
            Unit.InvalidateStatCache(buff.StatName);
            return true;
        }

        private void OnBeforeReceiveBuffResponse(bool canBeAdded)
        {
            if (!canBeAdded)
            {
                _canNextBuffBeAdded = false;
            }
        }

        /// <summary>
        /// Counts every buff sharing this buff's Id, not only this instance.
        /// </summary>
        public int GetStackCount(Buff buff)
        {
            var buffList = GetBuffs(buff.Id);
            return buffList.Count;
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses of T are left out. ConvertAll returns a
        /// new list, but the shared temp list is still cleared and refilled.
        /// </summary>
        public List<T> GetBuffs<T>() where T : Buff
        {
            // This list is shared by the whole fight; clearing it discards whatever an earlier
            // query left in it.
            var tempResult = Unit.Fight.Temp.Buffs;

            tempResult.Clear();

            foreach (var buff in _additiveList)
            {
                if (buff.GetType() == typeof(T))
                {
                    tempResult.Add(buff);
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.GetType() == typeof(T))
                {
                    tempResult.Add(buff);
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.GetType() == typeof(T))
                {
                    tempResult.Add(buff);
                }
            }

            return tempResult.ConvertAll(buff => (T)buff);
        }

        /// <summary>
        /// Returns the shared temp list, valid only until the next query that uses it. Each group
        /// is read from the end, so buffs come out in reverse order within it.
        /// </summary>
        public List<Buff> GetNegativeBuffs()
        {
            var tempResult = Unit.Fight.Temp.Buffs;

            tempResult.Clear();

            var count = _additiveList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (!_additiveList[i].IsPositive)
                {
                    tempResult.Add(_additiveList[i]);
                }
            }

            count = _additivePercentageList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (!_additivePercentageList[i].IsPositive)
                {
                    tempResult.Add(_additivePercentageList[i]);
                }
            }

            count = _directList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (!_directList[i].IsPositive)
                {
                    tempResult.Add(_directList[i]);
                }
            }

            return tempResult;
        }

        /// <summary>
        /// Also returns the shared temp list, in additive, percentage, direct order; a caller
        /// holding it across another query sees its contents replaced.
        /// </summary>
        public List<Buff> GetBuffs(string buffId)
        {
            var tempResult = Unit.Fight.Temp.Buffs;

            tempResult.Clear();

            foreach (var buff in _additiveList)
            {
                if (buff.Id == buffId)
                {
                    tempResult.Add(buff);
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.Id == buffId)
                {
                    tempResult.Add(buff);
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.Id == buffId)
                {
                    tempResult.Add(buff);
                }
            }

            return tempResult;
        }

        /// <summary>
        /// Exact type match, as in GetBuffs&lt;T&gt;.
        /// </summary>
        public bool HasBuff<T>() where T : Buff
        {
            foreach (var buff in _additiveList)
            {
                if (buff.GetType() == typeof(T))
                {
                    return true;
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.GetType() == typeof(T))
                {
                    return true;
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.GetType() == typeof(T))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasBuffWithTag(string tag)
        {
            foreach (var buff in _additiveList)
            {
                if (buff.HasTag(tag))
                {
                    return true;
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.HasTag(tag))
                {
                    return true;
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.HasTag(tag))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasBuff(BuffType buffType)
        {
            foreach (var buff in _additiveList)
            {
                if (buff.Type == buffType)
                {
                    return true;
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.Type == buffType)
                {
                    return true;
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.Type == buffType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first match in additive, percentage, direct order, or null.
        /// </summary>
        public Buff GetBuff(BuffType buffType)
        {
            foreach (var buff in _additiveList)
            {
                if (buff.Type == buffType)
                {
                    return buff;
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.Type == buffType)
                {
                    return buff;
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.Type == buffType)
                {
                    return buff;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first buff with this Id in additive, percentage, direct order, or null.
        /// </summary>
        public Buff GetBuff(string buffId)
        {
            foreach (var buff in _additiveList)
            {
                if (buff.Id == buffId)
                {
                    return buff;
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.Id == buffId)
                {
                    return buff;
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.Id == buffId)
                {
                    return buff;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares by reference, so only this exact instance counts.
        /// </summary>
        public bool HasBuff(Buff buff)
        {
            foreach (var buffX in _additiveList)
            {
                if (buffX == buff)
                {
                    return true;
                }
            }

            foreach (var buffX in _additivePercentageList)
            {
                if (buffX == buff)
                {
                    return true;
                }
            }

            foreach (var buffX in _directList)
            {
                if (buffX == buff)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact type match; returns null when none is found.
        /// </summary>
        public T GetBuff<T>() where T : Buff
        {
            foreach (var buff in _additiveList)
            {
                if (buff.GetType() == typeof(T))
                {
                    return buff as T;
                }
            }

            foreach (var buff in _additivePercentageList)
            {
                if (buff.GetType() == typeof(T))
                {
                    return buff as T;
                }
            }

            foreach (var buff in _directList)
            {
                if (buff.GetType() == typeof(T))
                {
                    return buff as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes this exact instance. OnRemoved runs while the buff's Unit is still set, so it
        /// can unsubscribe from Unit.Fight events; Unit and BuffManager are cleared afterwards.
        /// List.Remove does not require the buff to be present, and the remaining steps run either
        /// way.
        /// </summary>
        public void RemoveOneStack(Buff buff)
        {
            var buffList = GetListForBuff(buff);
            buffList.Remove(buff);
            buff.OnRemoved();
            buff.BuffManager = null;
            buff.Unit = null;
            Unit.Fight.Events.UnitLostBuff.Dispatch(Unit, buff);
            SignalBuffsChanged.Dispatch();
            Unit.InvalidateStatCache(buff.StatName);
        }

        /// <summary>
        /// Uses is T, so unlike GetBuffs&lt;T&gt; and HasBuff&lt;T&gt; this also removes subclasses
        /// of T. Lists are walked from the end because each match is removed in place.
        /// </summary>
        public void RemoveBuff<T>() where T : Buff
        {
            var count = _additiveList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _additiveList[i];
                if (buff is T)
                {
                    RemoveOneStack(buff);
                }
            }

            count = _additivePercentageList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _additivePercentageList[i];
                if (buff is T)
                {
                    RemoveOneStack(buff);
                }
            }

            count = _directList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _directList[i];
                if (buff is T)
                {
                    RemoveOneStack(buff);
                }
            }
        }

        /// <summary>
        /// Removes every stack with this Id across all three lists.
        /// </summary>
        public void RemoveBuff(string id)
        {
            var count = _additiveList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _additiveList[i];
                if (buff.Id == id)
                {
                    RemoveOneStack(buff);
                }
            }

            count = _additivePercentageList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _additivePercentageList[i];
                if (buff.Id == id)
                {
                    RemoveOneStack(buff);
                }
            }

            count = _directList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _directList[i];
                if (buff.Id == id)
                {
                    RemoveOneStack(buff);
                }
            }
        }

        /// <summary>
        /// Each buff gets its own OnRemoved call, lost-buff event and buffs-changed signal.
        /// </summary>
        public void RemoveAllBuffs()
        {
            var count = _additiveList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _additiveList[i];
                RemoveOneStack(buff);
            }

            count = _additivePercentageList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _additivePercentageList[i];
                RemoveOneStack(buff);
            }

            count = _directList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var buff = _directList[i];
                RemoveOneStack(buff);
            }
        }

        /// <summary>
        /// Reads each element by index right before removing it, walking backward so indexes still
        /// to be read stay valid.
        /// </summary>
        public void RemovePositiveBuffs()
        {
            var count = _additiveList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (_additiveList[i].IsPositive)
                {
                    RemoveOneStack(_additiveList[i]);
                }
            }

            count = _additivePercentageList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (_additivePercentageList[i].IsPositive)
                {
                    RemoveOneStack(_additivePercentageList[i]);
                }
            }

            count = _directList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (_directList[i].IsPositive)
                {
                    RemoveOneStack(_directList[i]);
                }
            }
        }

        public void RemoveNegativeBuffs()
        {
            var count = _additiveList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (!_additiveList[i].IsPositive)
                {
                    RemoveOneStack(_additiveList[i]);
                }
            }

            count = _additivePercentageList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (!_additivePercentageList[i].IsPositive)
                {
                    RemoveOneStack(_additivePercentageList[i]);
                }
            }

            count = _directList.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (!_directList[i].IsPositive)
                {
                    RemoveOneStack(_directList[i]);
                }
            }
        }

        private static int SortByStrengthDescending(Buff a, Buff b)
        {
            if (a.IsStrongerThan(b))
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// A stronger a sorts after b and anything else before it, giving weakest first.
        /// </summary>
        private static int SortByStrengthAscending(Buff a, Buff b)
        {
            if (a.IsStrongerThan(b))
            {
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Non-additive buffs go to the direct list whatever their IsPercentage flag; additive ones
        /// are split by IsPercentage. Adding and removing must pick the same list, so these flags
        /// must not change while the buff is attached.
        /// </summary>
        private List<Buff> GetListForBuff(Buff buff)
        {
            if (!buff.IsAdditive)
            {
                return _directList;
            }

            return buff.IsPercentage ? _additivePercentageList : _additiveList;
        }

        /// <summary>
        /// Direct buffs overwrite rather than combine: if two set the stat to 5 then 8, the result
        /// is 8 with hasAny true. With none set it returns 0 and hasAny false, which lets the
        /// caller tell no override apart from an override of 0.
        /// </summary>
        public double GetDirectStatValue(StatName statName, out bool hasAny)
        {
            var value = 0d;
            hasAny = false;
            foreach (var buff in _directList)
            {
                if (buff.Stats.IsSet(statName))
                {
                    hasAny = true;
                    value = buff.Stats.GetValue(statName);
                }
            }

            return value;
        }

        /// <summary>
        /// Sums the stat over every additive buff; for example, +10 and +15 give 25.
        /// </summary>
        public double GetAdditiveStatValue(StatName statName)
        {
            var value = 0d;
            foreach (var buff in _additiveList)
            {
                value += buff.Stats.GetValue(statName);
            }

            return value;
        }

        /// <summary>
        /// Percentages compound: a base of 100 with buffs of 0.1 and 0.2 gives 100 x 1.1 x 1.2 =
        /// 132, not 130.
        /// </summary>
        public double GetAdditivePercentageStatValue(StatName statName, double baseValue)
        {
            foreach (var buff in _additivePercentageList)
            {
                baseValue *= 1 + buff.Stats.GetValue(statName);
            }

            return baseValue;
        }
    }
}
