/*
 * Hero equipment tab. Draw maps each ItemType except None to its slot through a dictionary built
 * on first use, fills the slots with the hero's equipped items, then draws the weapon slot and its
 * skill icons. Equip and unequip events from the item and weapon detail popups become commands
 * followed by a redraw, but only while the parent view is active. Hero model events for equip,
 * unequip and level-up redraw with the hero they carry. Equip-all and unequip-all build batch
 * commands. RegisterEvents and UnregisterEvents add and remove the same seven handlers.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class EquipmentTabBehaviour : HeroTabBehaviour
    {
        /// <summary>
        /// Keyed by ItemType cast to int and filled only by CreateSlots. Every ItemType other than
        /// None needs an entry here, or the lookup in Draw throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, EquipmentSlotBehaviour> Slots;

        public EquipmentSlotBehaviour BootsSlot;
        public EquipmentSlotBehaviour GlovesSlot;
        public EquipmentSlotBehaviour ArmorSlot;
        public EquipmentSlotBehaviour JewerlySlot;
        public WeaponSlotBehaviour WeaponSlot;
        /// <summary>
        /// Filled by index from the weapon's skills, with the special skill appended last. Icons
        /// past the end of the list are cleared.
        /// </summary>
        public SkillIconBehaviour[] Skills;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<HeroModel.OnEquipItemEvent>(OnEquipItem);
            EventAggregatorGame.Register<HeroModel.OnUnEquipItemEvent>(OnUnEquipItem);
            EventAggregatorGame.Register<HeroModel.HeroLevelUpedEvent>(OnHeroLevelUped);

            EventAggregator.Register<ItemDetailBehaviour.OnUnequipEvent>(OnUnequip);
            EventAggregator.Register<ItemDetailBehaviour.OnEquipEvent>(OnEquip);

            EventAggregator.Register<WeaponDetailBehaviour.OnUnequipEvent>(OnUnequipWeapon);
            EventAggregator.Register<WeaponDetailBehaviour.OnEquipEvent>(OnEquipWeapon);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<HeroModel.OnEquipItemEvent>(OnEquipItem);
            EventAggregatorGame.Unregister<HeroModel.OnUnEquipItemEvent>(OnUnEquipItem);
            EventAggregatorGame.Unregister<HeroModel.HeroLevelUpedEvent>(OnHeroLevelUped);

            EventAggregator.Unregister<ItemDetailBehaviour.OnUnequipEvent>(OnUnequip);
            EventAggregator.Unregister<ItemDetailBehaviour.OnEquipEvent>(OnEquip);

            EventAggregator.Unregister<WeaponDetailBehaviour.OnUnequipEvent>(OnUnequipWeapon);
            EventAggregator.Unregister<WeaponDetailBehaviour.OnEquipEvent>(OnEquipWeapon);
        }

        /// <summary>
        /// These hero model handlers redraw with the event's hero rather than _heroData, and they
        /// don't check whether the parent is active.
        /// </summary>
        private void OnHeroLevelUped(HeroModel.HeroLevelUpedEvent evt)
        {
            Draw(evt.HeroData, false);
        }

        private void OnUnEquipItem(HeroModel.OnUnEquipItemEvent evt)
        {
            Draw(evt.HeroData, false);
        }

        private void OnEquipItem(HeroModel.OnEquipItemEvent evt)
        {
            Draw(evt.HeroData, false);
        }

        public override void Show()
        {
            base.Show();

            // Opens the currencies panel with an empty currency list for this tab.
            ShowNoCurrencies();
        }

        public override void Draw(IHeroDataReadOnly heroData, bool readOnly)
        {
            // Stored first because DrawWeapon and the command handlers read _heroData, not the
            // parameter.
            _heroData = heroData;

            if (Slots == null)
            {
                CreateSlots();
            }

            // None is skipped since it has no slot at all.
            foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
            {
                if (itemType == ItemType.None)
                {
                    continue;
                }

                // SetItem calls IsEmpty on this value, so an unequipped type must come back as an
                // empty item rather than null.
                IItemDataReadOnly itemData = GameContext.HeroModelReadOnly.GetEquippedItemId(heroData, itemType);

                Slots[(int)itemType].SetItem(itemData, heroData);
            }

            DrawWeapon();
        }

        private void CreateSlots()
        {
            Slots = new Dictionary<int, EquipmentSlotBehaviour>();
            Slots[(int)ItemType.Boots] = BootsSlot;
            Slots[(int)ItemType.Gloves] = GlovesSlot;
            Slots[(int)ItemType.Armor] = ArmorSlot;
            Slots[(int)ItemType.Jewerly] = JewerlySlot;
        }

        private void DrawWeapon()
        {
            IWeaponDataReadOnly weaponData = _heroData.WeaponData;

            WeaponSlot.SetWeapon(weaponData, _heroData);

            // Stays null when no weapon is equipped, which sends every icon down the clearing
            // branch below.
            List<SkillDefData> skillsData = null;

            if (weaponData != null)
            {
                skillsData = GameContext.WeaponModelReadOnly.GetWeaponSkills(weaponData);

                SkillDefData specialSkill = GameContext.WeaponModelReadOnly.GetWeaponSpecialSkill(weaponData);
                if (specialSkill != null)
                {
                    // Appends to the list from GetWeaponSkills, so the special skill takes the
                    // icon after the regular ones. For example, two skills plus a special fill
                    // icons 0 to 2.
                    skillsData.Add(specialSkill);
                }
            }

            for (int i = 0; i < Skills.Length; i++)
            {
                SkillIconBehaviour skillIcon = Skills[i];
                if (skillsData != null && i < skillsData.Count && skillsData[i] != null)
                {
                    // weaponData is non-null here, because skillsData is only set when a weapon
                    // exists. A weapon at level 3 against level_required 5 gives true, marking the
                    // skill as locked.
                    bool isLevelReq = weaponData.GetLevel() < skillsData[i].level_required;

                    skillIcon.SetData(skillsData[i], true, isLevelReq, AssetModel);
                }
                else
                {
                    skillIcon.SetData(null, true, false, AssetModel);
                }
            }
        }

        private void OnEquip(ItemDetailBehaviour.OnEquipEvent evt)
        {
            // Ignored unless the parent view is active, so an inactive tab adds no command for
            // this event.
            if (!_parent.IsActive) return;

            AddCommand(new EquipItemCommandInputData
            {
                HeroInstId = _heroData.InstId,
                ItemDefId = evt.ItemData.def_id
            }, false);

            Draw(_heroData, false);
        }

        private void OnUnequip(ItemDetailBehaviour.OnUnequipEvent evt)
        {
            if (!_parent.IsActive) return;

            // Items are identified to commands by def_id, while the weapon handlers below use the
            // weapon's InstId.
            AddCommand(new UnEquipItemCommandInputData
            {
                HeroInstId = _heroData.InstId,
                ItemDefId = evt.ItemData.def_id
            }, false);

            Draw(_heroData, false);
        }

        private void OnEquipWeapon(WeaponDetailBehaviour.OnEquipEvent evt)
        {
            if (!_parent.IsActive) return;

            AddCommand(new EquipWeaponCommandInputData
            {
                HeroInstId = _heroData.InstId,
                WeaponInstId = evt.WeaponData.InstId
            }, false);

            Draw(_heroData, false);
        }

        private void OnUnequipWeapon(WeaponDetailBehaviour.OnUnequipEvent evt)
        {
            if (!_parent.IsActive) return;

            AddCommand(new UnEquipWeaponCommandInputData
            {
                HeroInstId = _heroData.InstId
            }, false);

            Draw(_heroData, false);
        }

        public void OnEquipAllClicked()
        {
            var commandInput = new EquipAllCommandInputData
            {
                HeroInstId = _heroData.InstId
            };

            // Gathers one best item per type that beats the equipped one by level; an equipped
            // item of equal or higher level is kept. As in Draw, Jewerly is included here.
            foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
            {
                if (itemType == ItemType.None) continue;

                IItemDataReadOnly bestItem = GameContext.ItemModelReadOnly.GetBestItem(itemType);
                if (bestItem == null) continue;

                // An id of 0 means nothing of this type is equipped, so the best item is added
                // without a level comparison.
                int equippedItemId = _heroData.GetEquippedItemId(itemType);
                if (equippedItemId != 0)
                {
                    ItemDefData equippedItemDefData = GameContext.DefinitionsModel.ItemDefModel.GetDefinition(equippedItemId);
                    if (equippedItemDefData.level >= bestItem.GetLevel()) continue;
                }

                // ItemsIds stays null until an item qualifies, and the final check relies on that
                // null.
                if (commandInput.ItemsIds == null)
                {
                    commandInput.ItemsIds = new List<int>();
                }

                commandInput.ItemsIds.Add(bestItem.def_id);
            }

            IWeaponDataReadOnly bestWeapon = GameContext.WeaponModelReadOnly.GetBestWeapon(_heroData.GetWeaponType());
            if (bestWeapon != null)
            {
                // The best weapon for the hero's weapon type is taken when no weapon is equipped
                // or the equipped one has a strictly lower level.
                if (_heroData.WeaponData == null || _heroData.WeaponData.GetLevel() < bestWeapon.GetLevel())
                {
                    commandInput.WeaponId = bestWeapon.InstId;
                }
            }

            // Sends the command only if an item or weapon qualified. Otherwise nothing is queued
            // or redrawn.
            if (commandInput.WeaponId != null || commandInput.ItemsIds != null)
            {
                AddCommand(commandInput, false);

                Draw(_heroData, false);
            }
        }

        public void OnUnEquipAllClicked()
        {
            // Returns without queuing a command when the hero has nothing equipped.
            if (!GameContext.HeroModelReadOnly.HasEquippedItemOrWeapon(_heroData.InstId)) return;

            var commandInput = new UnEquipAllCommandInputData
            {
                HeroInstId = _heroData.InstId
            };

            AddCommand(commandInput, false);

            Draw(_heroData, false);
        }
    }
}
