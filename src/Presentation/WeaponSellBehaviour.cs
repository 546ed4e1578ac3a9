/*
 * Sell confirmation popup for one weapon: it shows the weapon's name, icon and sell rewards, then
 * sends a sell command identified by the weapon's instance id and closes.
 */
using System.Collections.Generic;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class WeaponSellBehaviour : PopupBehaviour<WeaponSellBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public IWeaponDataReadOnly WeaponData;
        }

        public RewardListBehaviour RewardsList;
        public WeaponIcon WeaponIcon;

        public TextMeshProUGUI TitleText;
        public WeaponStatsBehaviour Stats;
        private IWeaponDataReadOnly _weaponData;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            this.PopupId = Popup.WeaponSell;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            _weaponData = properties.WeaponData;

            this.TitleText.text = _weaponData.GetName();
            this.WeaponIcon.SetWeaponData(_weaponData, this.PopupId, false);

            // The sell rewards are requested here for the currency header and again in DrawRewards
            // for the list.
            this.ShowCurrenciesFromRewards(_weaponData.GetSellRewards(this.GameContext.RewardsModelReadOnly), TextAnchor.UpperCenter);
            this.DrawRewards();
            this.DrawStats();
        }

        private void DrawRewards()
        {
            List<Reward> rewards = _weaponData.GetSellRewards(this.GameContext.RewardsModelReadOnly);
            this.RewardsList.Draw(rewards, 1);
        }

        private void DrawStats()
        {
        }

        public void OnSellClicked()
        {
            // The weapon is identified by InstId, which points to this particular owned weapon
            // rather than its definition.
            this.AddCommand(new SellWeaponCommandInputData()
            {
                WeaponInstId = _weaponData.InstId,
            });

            this.DeactivateView(true);
        }
    }
}
