/*
 * Mirrors the stats of the unit's basic attack skill, or of its special skill when _isSpecialSkill
 * is set, into a serialized list of name-value pairs. The list is refreshed every frame while a
 * unit is assigned. One-shot subscriptions to the view's assign and unassign signals re-arm each
 * other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Presentation
{
    [RequireComponent(typeof(UnitView))]
    public class UnitViewSkillStats : MonoBehaviour
    {
        [SerializeField] private List<StatPair> StatsVisual;
        [SerializeField] private bool _isSpecialSkill;

        private Dictionary<FightCore.StatName, StatPair> StatMap;
        private bool _hasUnit;
        /// <summary>
        /// Holds the chosen skill's stats; it is read again each frame in UpdateValues.
        /// </summary>
        private FightCore.Stats _stats;

        private void Start()
        {
            // AddOnce only catches the first assignment. After an unassign, the view is
            // re-subscribed for the next one inside OnUnitUnassigned.
            GetComponent<UnitView>().OnUnitAssigned.AddOnce(OnUnitAssigned);
        }

        private void OnUnitAssigned()
        {
            _hasUnit = true;
            CreateValues();
            GetComponent<UnitView>().OnUnitUnassigned.AddOnce(OnUnitUnassigned);
        }

        private void OnUnitUnassigned()
        {
            _hasUnit = false;
            GetComponent<UnitView>().OnUnitAssigned.AddOnce(OnUnitAssigned);
        }

        private void Update()
        {
            if (_hasUnit)
            {
                UpdateValues();
            }
        }

        private void CreateValues()
        {
            FightCore.SkillManager skillManager = GetComponent<UnitView>().Unit.SkillManager;

            // A unit without a special skill sets _hasUnit back to false, so Update does nothing
            // for this assignment.
            if(_isSpecialSkill)
            {
                if (skillManager.HasSkill<FightCore.ISpecialSkill>())
                {
                    _stats = skillManager.GetSkill<FightCore.ISpecialSkill>().Stats;
                }
                else
                {
                    _hasUnit = false;
                    return;
                }
             
            }
            else
            {
                _stats = skillManager.GetSkill<FightCore.IBasicAttackSkill>().Stats;
            }

            StatsVisual = new List<StatPair>();
            StatMap = new Dictionary<FightCore.StatName, StatPair>();
            // One pair is created per stat key. The list and the map share each pair, so writing
            // through the map changes what the list shows.
            foreach (var stat in _stats.GetAllStats().Keys)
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
                // Each value is looked up by key in the skill's stats every frame.
                double value = _stats.GetAllStats()[statKey].Value;
                StatPair statPair = StatMap[statKey];
                statPair.value = value;
            }
        }
    }
}
