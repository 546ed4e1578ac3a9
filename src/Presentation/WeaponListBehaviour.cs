/*
 * Popup that lists the given weapons in a recycling scroll view, sorted by rarity and level. A
 * ScrollPanel wraps the LoopScrollRect and asks for each visible cell to be filled through the
 * scroll model's UpdateCellEvent, which draws the weapon at that index. The popup's activate and
 * deactivate stages are forwarded to the panel. The list closes itself when the weapon detail
 * popup broadcasts an equip.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class WeaponListBehaviour : PopupBehaviour<WeaponListBehaviour.OpenProperties>
    {
        /// <summary>
        /// Created lazily on the first activation and reused after that; the completed and
        /// deactivate handlers depend on it already existing.
        /// </summary>
        private ScrollPanel<IWeaponDataReadOnly> _scrollPanel;
        public LoopScrollRect ScrollView;
        public WeaponScrollModel WeaponScrollModel;

        public class OpenProperties : PopupProperties
        {
            public List<IWeaponDataReadOnly> Weapons;
        }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            this.PopupId = Popup.WeaponList;

            this.ScrollView.LockedUpdate = true;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            // Closes this list whenever a weapon is equipped from the detail popup.
            EventAggregator.Register<WeaponDetailBehaviour.OnEquipEvent>(this.OnEquipClicked);

            this.WeaponScrollModel.UpdateCellEvent += this.OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<WeaponDetailBehaviour.OnEquipEvent>(this.OnEquipClicked);

            this.WeaponScrollModel.UpdateCellEvent -= this.OnUpdateCellEvent;
        }

        /// <summary>
        /// Fills a recycled cell with the weapon at the panel's index.
        /// </summary>
        private void OnUpdateCellEvent(UnityEngine.Transform cell, int index)
        {
            WeaponIcon weaponIcon = cell.GetComponent<WeaponIcon>();
            IWeaponDataReadOnly weaponData = _scrollPanel.GetDataAtIndex(index);
            weaponIcon.SetWeaponData(weaponData, this.PopupId, false);
        }

        private void OnEquipClicked(WeaponDetailBehaviour.OnEquipEvent evt)
        {
            this.DeactivateView(true);
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            this.UpdateIcons(properties.Weapons);
            this.ShowNoCurrencies();
        }

        /// <summary>
        /// The order matters: the data is set, then sorted, then the cells are refilled, so the
        /// visible cells show the sorted order.
        /// </summary>
        private void UpdateIcons(List<IWeaponDataReadOnly> Weapons)
        {
            if (_scrollPanel == null)
            {
                _scrollPanel = new ScrollPanel<IWeaponDataReadOnly>(false, true);
                _scrollPanel.ScrollView = this.ScrollView;
            }

            _scrollPanel.SetCustomData(Weapons);

            _scrollPanel.Sort(this.GameContext.WeaponModelReadOnly.SortByRarityLevel);

            _scrollPanel.RefillCells();
            _scrollPanel.OnActivateParent();
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();

            // Assumes OnActivateStarted has already run and created the panel.
            this._scrollPanel.OnActivateParentCompleted();
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            this._scrollPanel.OnDeactivateParent();
        }
    }
}
