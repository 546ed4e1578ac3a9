/*
 * Shows the assigned unit's total stat values as a serialized list of name-value pairs. The list
 * is rebuilt on each assign and emptied on unassign, and Update refreshes the values every frame
 * while a unit is held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Because StatPair is a class, the list and the map in each viewer hold the same instances.
    /// </summary>
    [System.Serializable]
    public class StatPair
    {
        public string name;
        public double value;
    }

    [RequireComponent(typeof(UnitView))]
    public class UnitViewStats : MonoBehaviour
    {
        [SerializeField] private List<StatPair> StatsVisual;
        
        private Dictionary<FightCore.StatName, StatPair> StatMap;

        private UnitView _unitView;
        private FightCore.Unit _unit;

        private void Start()
        {
            _unitView = GetComponent<UnitView>();
            // Unlike the one-shot subscriptions in UnitViewSkillStats, these listeners stay
            // registered across assignments.
            _unitView.OnUnitAssigned.Add(OnUnitAssigned);
            _unitView.OnUnitUnassigned.Add(OnUnitUnassigned);
        }

        private void OnUnitAssigned()
        {
            CreateValues();
        }
        
        private void OnUnitUnassigned()
        {
            // Clearing _unit stops Update, and the fresh empty collections drop the previous
            // unit's pairs.
            _unit = null;
            StatsVisual = new List<StatPair>();
            StatMap = new Dictionary<FightCore.StatName, StatPair>();
        }

        private void Update()
        {
            if (_unit != null)
            {
                UpdateValues();
            }
        }

        private void CreateValues()
        {
            _unit = _unitView.Unit;
            StatsVisual = new List<StatPair>();
            StatMap = new Dictionary<FightCore.StatName, StatPair>();
            foreach (var stat in _unit.Stats.GetAllStats().Keys)
            {
                StatPair statPair = new StatPair()
                {
                    name = stat.ToString(),
                    value = 0
                };
                StatMap.Add(stat, statPair);
                StatsVisual.Add(statPair);
            }
        }
        
        private void UpdateValues()
        {
            foreach(var statKey in StatMap.Keys)
            {
                // Uses the unit's total stat value, not the raw stat entry.
                double value = _unit.GetTotalStatValue(statKey);
                StatPair statPair = StatMap[statKey];
                statPair.value = value;
            }
        }
    }
}
