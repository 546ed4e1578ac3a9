/*
 * Stores a unit's or projectile's numeric stats keyed by the StatName enum. A static table maps
 * each enum name string to its member, so stats can be read or written by name. Every instance
 * creates one Stat per enum member at 0, with a flag that records whether the stat has been
 * written since creation or reset. Set and Add mark the flag and raise SignalStatChanged, while
 * typed properties wrap common stats; Hp is kept between 0 and HpMax, with RelativeHp updated
 * alongside it.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore {
    
    /// <summary>
    /// Compares StatName values directly and hashes them by their integer value, for the
    /// dictionaries below.
    /// </summary>
    public struct StatNameComparer : IEqualityComparer<StatName> {
        public bool Equals(StatName x, StatName y) {
            return (x == y);
        }

        public int GetHashCode(StatName obj) {
            return (int)obj;
        }
    }

    public class Stat {
        public readonly StatName Name;
        public double Value;

        /// <summary>
        /// Values start from an int but are stored as double, so later Add and Set calls can hold
        /// fractions.
        /// </summary>
        public Stat(StatName name, int value) {
            Name = name;
            Value = value;
        }

        public override bool Equals(object obj) {
            if (!(obj is Stat)) {
                return false;
            }
            Stat other = (Stat)obj;
            if (Name != other.Name) {
                return false;
            }
            // Uses exact double equality, so 0.1 + 0.2 and 0.3 are not equal here.
            if (Value != other.Value) {
                return false;
            }
            return true;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    public class Stats {
        private static readonly Dictionary<string, StatName> StatNames;

        public readonly Signal<StatName> SignalStatChanged = new Signal<StatName>();

        /// <summary>
        /// Initial capacity hint for the two dictionaries.
        /// </summary>
        private const int StatCountPrime = 41;
        private readonly Dictionary<StatName, Stat> _stats = new Dictionary<StatName, Stat>(StatCountPrime, new StatNameComparer());
        private readonly Dictionary<StatName, bool> _statSet = new Dictionary<StatName, bool>(StatCountPrime, new StatNameComparer());

        static Stats() {
            StatNames = new Dictionary<string, StatName>();

            // Runs once for the type, so string lookups accept exactly the enum's member names.
            Array enumValues =  Enum.GetValues(typeof(StatName));
            foreach (var value in enumValues) {
                StatName statName = (StatName) value;
                StatNames.Add(statName.ToString(), statName);
            }
        }

        public Stats() {
            foreach (var value in StatNames.Values) {
                // Every stat exists from construction, so lookups by StatName never miss; AddNew
                // leaves the flag false.
                AddNew(value, 0);
            }
        }

        public void ResetAll() {
            foreach (var value in StatNames.Values) {
                Set(value, 0);
                // Set marks the stat as set, so the flag is cleared after it; swapping these lines
                // would leave every stat marked as set. Reset also dispatches SignalStatChanged
                // for each stat.
                _statSet[value] = false;
            }
        }

        public void Reset(StatName statName) {
            Set(statName, 0);
            _statSet[statName] = false;
        }
        
        public double GetValue(string name) {
            // An unknown name throws KeyNotFoundException here, whereas Set(string) checks first
            // and throws with the name in the message.
            return GetValue(StatNames[name]);
        }

        public double GetValue(StatName name) {
            return _stats[name].Value;
        }

        private Stat Get(string name) {
            return Get(StatNames[name]);
        }

        private Stat Get(StatName name) {
            return _stats[name];
        }

        public void Set(string name, double value) {
            if (!StatNames.ContainsKey(name)) {
                throw new System.Exception("Error Stats - missing StatName: " + name);
            }
            Set(StatNames[name], value);
        }

        public void Set(StatName name, double value) {
            // Each write marks the stat as set even when the value is unchanged, and listeners are
            // notified every time.
            Get(name).Value = value;
            _statSet[name] = true;
            SignalStatChanged.Dispatch(name);
        }

        public void Add(StatName name, double value) {
            Get(name).Value += value;
            _statSet[name] = true;
            SignalStatChanged.Dispatch(name);
        }

        private void AddNew(StatName name, int defaultValue) {
            _stats.Add(name, new Stat(name, defaultValue));
            _statSet.Add(name, false);
        }

        public bool IsSet(StatName name) {
            return _statSet[name];
        }

        public void FromUnit(Unit unit) {
            // HpMax is written before Hp because the Hp setter clamps to the current HpMax. In the
            // other order, a new max above the old one would cap Hp at the old value.
            HpMax = unit.Data.HpMax;
            Hp = unit.Data.Hp;
            
            Set(StatName.Dps, unit.Data.Dps);
            Set(StatName.MoveSpeed, unit.Data.MoveSpeed);
            Set(StatName.Armor, unit.Data.Armor);
            Set(StatName.DodgeChance, unit.Data.DodgeChance);
            Set(StatName.HitChance, unit.Data.HitChance);
            Set(StatName.CritChance, unit.Data.CritChance);
            Set(StatName.CritDamage, unit.Data.CritCoef);
            Set(StatName.AtkSpeed, unit.Data.AttackSpeed);
            Set(StatName.CCResist, unit.Data.CCResist);
            Set(StatName.Range, unit.Data.Range);
            Set(StatName.EnergyPerBasicAttack, unit.Data.EnergyPerBasicAttack);
            Set(StatName.EnergyOnHit, unit.Data.GettingHitEnergyGain);
        }

        public void FromProjectileData(ProjectileData projectileData) {
            Set(StatName.MoveSpeed, projectileData.MoveSpeed);
        }

        public double Hp {
            get { return GetValue(StatName.Hp); }
            set {
                double val = value;
                // With HpMax 200, assigning 250 stores 200 and RelativeHp 1, and assigning -5
                // stores 0 and RelativeHp 0.
                if (val < 0) {
                    val = 0;
                }

                if (val > HpMax) {
                    val = HpMax;
                }
                Set(StatName.Hp, val);
                RelativeHp = Hp / HpMax;
            }
        }

        public double RelativeHp {
            get { return GetValue(StatName.RelativeHp); }
            set { Set(StatName.RelativeHp, value); }
        }

        public double Cooldown {
            get { return GetValue(StatName.Cooldown); }
            set { Set(StatName.Cooldown, value); }
        }

        public double Energy {
            get { return GetValue(StatName.Energy); }
            set { Set(StatName.Energy, value); }
        }

        public double EnergyMax {
            get { return GetValue(StatName.EnergyMax); }
            set { Set(StatName.EnergyMax, value); }
        }

        public double ActionTime {
            get { return GetValue(StatName.ActionTime); }
            set { Set(StatName.ActionTime, value); }
        }

        public double FinishTime {
            get { return GetValue(StatName.FinishTime); }
            set { Set(StatName.FinishTime, value); }
        }

        public double HpMax {
            get { return GetValue(StatName.MaxHp); }
            set { Set(StatName.MaxHp, value); }
        }

        public Dictionary<StatName, Stat> GetAllStats() {
            // Returns the live dictionary, so changes made through it skip the set flags and
            // SignalStatChanged.
            return _stats;
        }

        public override bool Equals(object obj) {
            if (!(obj is Stats)) {
                return false;
            }
            Stats stats = (Stats)obj;
            // Only the number of stored stats is compared; the values are not.
            if ((_stats.Count != stats._stats.Count)) {
                return false;
            }
            return true;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
