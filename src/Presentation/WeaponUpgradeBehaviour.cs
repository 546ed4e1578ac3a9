/*
 * Runs the weapon upgrade popup. It shows a target weapon with its skills and stats, lists the
 * player's other weapons in a looping scroll view as material, and previews the level and stat
 * gains of the current selection. OnGameContextReady binds the scroll panel to the player's weapon
 * list. Each opening then sets the target, clears the selection, draws the detail panels and
 * rebuilds the filtered list. Icon clicks and Select All update the selection dictionary, refresh
 * the visible cells and redraw the preview through DrawNextLevel. Upgrade sends the selected
 * instance ids and data as one command, then redraws everything.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    public class WeaponUpgradeBehaviour : PopupBehaviour<WeaponUpgradeBehaviour.OpenProperties>
    {
        //=====================================================================================
        // Public
        //=====================================================================================
        #region PublicFields

        public WeaponIcon Icon;
        public Image NextLevelBar;
        public TextMeshProUGUI NextLevelText;
        public TextMeshProUGUI NameText;
        public SkillIconBehaviour[] Skills;
        public WeaponUpgradedStatBehaviour[] Stats;
        /// <summary>
        /// Raises UpdateCellEvent for cells the scroll view fills. The handler is attached only
        /// while events are registered.
        /// </summary>
        public WeaponScrollModel WeaponScrollModel;
        
        #endregion
        
        /// <summary>
        /// The caller passes the weapon to be upgraded here, and it becomes _weaponData on
        /// activation.
        /// </summary>
        public class OpenProperties : PopupProperties
        {
            public IWeaponDataReadOnly WeaponData;
        }

        //=====================================================================================
        // Private
        //=====================================================================================
        private IWeaponDataReadOnly _weaponData;
        /// <summary>
        /// Tracks selection by weapon InstId. An absent key counts as unselected, and deselecting
        /// stores false instead of removing the entry.
        /// </summary>
        private Dictionary<int, bool> _selectedWeapons;
        
        public struct OnEquipEvent : IEvent
        {
            public IWeaponDataReadOnly WeaponData;
        }
        
        public struct OnUnequipEvent : IEvent
        {
            public IWeaponDataReadOnly WeaponData;
        }
        
        public LoopScrollRect ScrollView;
        private ScrollPanel<IWeaponDataReadOnly> _scrollPanel;
        
        //=====================================================================================
        // Public
        //=====================================================================================
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // PopupId is set before any icon is drawn, and the draws pass it to each WeaponIcon.
            PopupId = Popup.WeaponUpgrade;
            _weaponData = null;
            _selectedWeapons = new Dictionary<int, bool>();

            _scrollPanel = new ScrollPanel<IWeaponDataReadOnly>(true, true);
            _scrollPanel.ScrollView = ScrollView;
            // The panel's full data is the player's whole weapon list. RefillWeaponList narrows it
            // for each opening.
            _scrollPanel.SetCustomData(GameContext.WeaponModelReadOnly.PlayerWeaponsReadOnly);
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<WeaponIcon.OnClickedEvent>(OnWeaponIconClicked);
            
            WeaponScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }
        
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<WeaponIcon.OnClickedEvent>(OnWeaponIconClicked);
            
            WeaponScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        

        /// <summary>
        /// Fills one scroll cell with the weapon at that index in the panel's data. The icon is
        /// drawn selected or not according to _selectedWeapons.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            var weaponIcon = cell.GetComponent<WeaponIcon>();
            var data = _scrollPanel.GetDataAtIndex(index);
            
            var isSelected = IsSelected(data.InstId);
            
            weaponIcon.SetWeaponData(data, PopupId, isSelected);
        }

        /// <summary>
        /// The selection is cleared before drawing. As a result, the DrawNextLevel call inside
        /// DrawWeaponDetail counts only the weapon's own XP, even though the filtered list still
        /// holds the last opening's weapons until RefillWeaponList runs.
        /// </summary>
        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _weaponData = properties.WeaponData;
            NextLevelText.text = string.Empty;
            NextLevelBar.fillAmount = 0f;
            _selectedWeapons.Clear();
            
            DrawWeaponDetail();
            DrawSkills();
            DrawStats();
            
            RefillWeaponList();
            // The scroll panel's lifecycle follows the popup's: activate, activate completed and
            // deactivate are each forwarded in step.
            _scrollPanel.OnActivateParent();
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            _scrollPanel.OnActivateParentCompleted();
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            _scrollPanel.OnDeactivateParent();
        }

        private void DrawWeaponDetail()
        {
            NameText.text = _weaponData.GetName();
            
            
            Icon.SetWeaponData(_weaponData, PopupId, false);
            Icon.HideEquipped();
            DrawNextLevel();
        }

        /// <summary>
        /// Builds the skill list as the weapon's skills, followed by its basic and special skills
        /// when present, then fills the fixed icon slots by index.
        /// </summary>
        private void DrawSkills()
        {
            var skills = GameContext.WeaponModelReadOnly.GetWeaponSkills(_weaponData);
            
            var basicSkill = GameContext.WeaponModelReadOnly.GetWeaponBasicSkill(_weaponData);
            if (basicSkill != null)
            {
                skills.Add(basicSkill);
            }
            
            var specialSkill = GameContext.WeaponModelReadOnly.GetWeaponSpecialSkill(_weaponData);
            if (specialSkill != null)
            {
                skills.Add(specialSkill);
            }

            for (var i = 0; i < Skills.Length; i++)
            {
                var skillIcon = Skills[i];

                if (i < skills.Count && skills[i] != null)
                {
                    // A skill shows as locked while the weapon's level is below its
                    // level_required, for example level 3 against 5.
                    var isLocked = _weaponData.GetLevel() < skills[i].level_required;
                    skillIcon.SetData(skills[i], true, isLocked, AssetModel);
                }
                else
                {
                    // Slots past the end of the list, or holding a null skill, are cleared and
                    // shown unlocked. For example, four slots and two skills leave the last two
                    // empty.
                    skillIcon.SetData(null, true, false, AssetModel);
                }
            }
        }

        /// <summary>
        /// Shows the current level's stats in the first rows, skipping stats without a definition.
        /// Stats beyond the number of rows are dropped, and unused rows stay hidden.
        /// </summary>
        private void DrawStats()
        {
            foreach (var stat in Stats)
            {
                stat.gameObject.SetActive(false);
            }
            
            var statsData = GameContext.WeaponModelReadOnly.GetWeaponStats(_weaponData, _weaponData.GetLevel());

            var counter = 0;
            foreach (var statData in statsData)
            {
                if (statData.Definition == null)
                {
                    continue;
                }

                if (counter >= Stats.Length)
                {
                    continue;
                }
                
                var stat = Stats[counter];
                stat.gameObject.SetActive(true);
                
                stat.NameText.text = statData.Definition.name;
                stat.ValueText.text = Utils.NumberFormatter.ToFormattedString(statData.Value);
                
                // percentage_by_default values are multiplied by 100 before formatting, so 0.15 is
                // formatted as 15 with a "%" suffix. IsPercentage values keep the unscaled number
                // and get a "+" prefix and a "%" suffix.
                if (statData.Definition.percentage_by_default)
                {
                    stat.ValueText.text = NumberFormatter.ToFormattedString(statData.Value * 100) + "%";
                }
                else if (statData.IsPercentage)
                {
                    stat.ValueText.text = "+" + stat.ValueText.text + "%";
                }

                // The raw value, before any scaling, is kept on the row as the baseline that
                // DrawUpgradedStats subtracts from.
                stat.Value = statData.Value;
                stat.UpgradedValueText.text = string.Empty;
                
                counter++;
            }
        }
        
        /// <summary>
        /// Matches rows to stats with the same skipping as DrawStats, so each row's stored Value
        /// belongs to the same stat at the new level.
        /// </summary>
        private void DrawUpgradedStats(int level)
        {
            foreach (var stat in Stats)
            {
                stat.gameObject.SetActive(false);
            }
            
            var statsData = GameContext.WeaponModelReadOnly.GetWeaponStats(_weaponData, level);

            var counter = 0;
            foreach (var statData in statsData)
            {
                if (statData.Definition == null)
                {
                    continue;
                }

                if (counter >= Stats.Length)
                {
                    continue;
                }
                
                var stat = Stats[counter];
                stat.gameObject.SetActive(true);

                // Only a positive gain is shown: a stored 10 and a new value of 12 give "+2". A
                // gain of zero or less clears the upgrade text.
                var val = statData.Value - stat.Value;

                if (val > 0)
                {
                    stat.UpgradedValueText.text = "+" + NumberFormatter.ToFormattedString(val);

                    if (statData.Definition.percentage_by_default)
                    {
                        // Here the main value text is replaced with the new level's scaled value,
                        // not with the gain.
                        stat.ValueText.text = NumberFormatter.ToFormattedString(statData.Value * 100) + "%";
                    }
                    else if (statData.IsPercentage)
                    {
                        stat.UpgradedValueText.text = stat.UpgradedValueText.text + "%";
                    }
                }
                else
                {
                    stat.UpgradedValueText.text = string.Empty;
                }
                
                counter++;
            }
        }
        
        private bool IsSelected(int instId)
        {
            var selected = false;
            if (_selectedWeapons.ContainsKey(instId))
            {
                selected = _selectedWeapons[instId];
            }
            
            return selected;
        }

        /// <summary>
        /// Adds to the weapon's own XP the XpForFuse plus Xp of every selected listed weapon. For
        /// example, own XP 40 plus selections of 50+10 and 50+0 gives 150.
        /// </summary>
        private void DrawNextLevel()
        {
            var xp = _weaponData.Xp;
            var filteredData = _scrollPanel.GetFilteredData();
            foreach (var data in filteredData)
            {
                if (IsSelected(data.InstId))
                {
                    xp += data.XpForFuse + data.Xp;
                }
            }
            
            // With any XP, the level reached is computed. The stats switch to the upgrade preview
            // only if that level differs from the current one.
            if (xp > 0)
            {
                var nextLevelData = _weaponData.GetNextLevelByXP(_weaponData.GetLevel(), xp, GameContext.DefinitionsModel);
                NextLevelText.text = "lvl " + nextLevelData.Level;
                NextLevelBar.fillAmount = nextLevelData.ExpsPercent;

                if (_weaponData.GetLevel() != nextLevelData.Level)
                {
                    DrawUpgradedStats(nextLevelData.Level);
                }
                else
                {
                    DrawStats();
                }
            }
            else
            {
                // With no XP, the level label and bar are cleared and the base stats are shown.
                NextLevelText.text = string.Empty;
                NextLevelBar.fillAmount = 0f;
                
                DrawStats();
            }
        }
        
        //=====================================================================================
        // Private
        //=====================================================================================
        private void OnWeaponIconClicked(WeaponIcon.OnClickedEvent evt)
        {
            // The click event comes through the shared aggregator, so it is ignored unless this
            // popup is active and the icon's ParentPopup is this popup.
            if (!IsActive)
            {
                return;
            }
            
            var weaponIcon = evt.WeaponIcon;

            if (weaponIcon.ParentPopup != PopupId)
            {
                return;
            }
            
            var weaponInstId = weaponIcon.GetWeaponInstId();
                        
            // Toggles the clicked weapon's selection. Cells are refreshed so each icon redraws its
            // selected state.
            if (IsSelected(weaponInstId))
            {
                Selected(weaponInstId, false);
                RefreshCells();
            }
            else
            {
                Selected(weaponInstId, true);
                RefreshCells();
            }
            
            DrawNextLevel();
        }
        
        private void RefreshCells()
        {
            _scrollPanel.RefreshCells();
        }
        
        private void RefillWeaponList()
        {
            // Nothing is listed before a target weapon has been set.
            if (_weaponData == null)
            {
                return;
            }
            
            var allData = _scrollPanel.GetAllData();
            var filteredData = _scrollPanel.GetFilteredData();
            
            // Clears the filtered list and rebuilds it from all weapons, leaving out the target
            // itself and any equipped weapon. The list is then sorted by rarity and level and
            // refilled from the first cell.
            filteredData.Clear();
            foreach (var data in allData)
            {
                if (data.InstId == _weaponData.InstId || data.IsEquipped())
                {
                    continue;
                }

                filteredData.Add(data);    
            }
            
            _scrollPanel.Sort(GameContext.WeaponModelReadOnly.SortByRarityLevel);
            _scrollPanel.RefillCells(0);
        }

        private void Selected(int instId, bool selected)
        {
            if (_selectedWeapons.ContainsKey(instId))
            {
                _selectedWeapons[instId] = selected;
            }
            else
            {
                _selectedWeapons.Add(instId, selected);
            }
        }

        /// <summary>
        /// Selects every listed weapon, then refreshes the cells and the preview.
        /// </summary>
        public void OnSelectAllClicked()
        {
            var filteredData = _scrollPanel.GetFilteredData();
            foreach (var data in filteredData)
            {
                Selected(data.InstId, true);
            }
            
            RefreshCells();
            DrawNextLevel();
        }

        public void OnUpgradeClicked()
        {
            // Selected weapons are collected and deselected in one pass, so the selection is empty
            // once the command is added.
            var filteredData = _scrollPanel.GetFilteredData();

            var selectedData = new List<IWeaponDataReadOnly>();
            var selectedWeaponsIds = new List<int>();
            foreach (var data in filteredData)
            {
                if (IsSelected(data.InstId))
                {
                    selectedData.Add(data);    
                    selectedWeaponsIds.Add(data.InstId);
                    Selected(data.InstId, false);
                }
            }

            // With nothing selected, no command is sent and nothing is redrawn.
            if (selectedData.Count > 0)
            {
                var commandInput = new UpgradeWeaponCommandInputData
                {
                    WeaponInstId = _weaponData.InstId,
                    WeaponInstIds = selectedWeaponsIds,
                    Weapons = selectedData
                };

                AddCommand(commandInput, false);

                // Redraws the skills, stats, level preview and list after adding the command.
                DrawSkills();
                DrawStats();
                DrawNextLevel();
                RefillWeaponList();
            }
        }
    }
}
