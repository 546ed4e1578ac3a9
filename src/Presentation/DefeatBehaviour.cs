/*
 * Defeat popup that keeps the fight data and both team lists from its open properties so the stats
 * button can pass them on. Opening hides the currency bar. OK closes the popup through the base
 * close handler. The stats button opens the FightStats popup with the stored lists.
 */
using DalleMex.FightCore;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class DefeatBehaviour : PopupBehaviour<DefeatBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public System.Collections.Generic.List<FightData> FightsData;
            public System.Collections.Generic.List<System.Collections.Generic.List<IHeroDataReadOnly>> LeftTeams;
            public System.Collections.Generic.List<System.Collections.Generic.List<IHeroDataReadOnly>> RightTeams;
        }

        private System.Collections.Generic.List<FightData> _fightsData;
        private System.Collections.Generic.List<System.Collections.Generic.List<IHeroDataReadOnly>> _leftTeams;
        private System.Collections.Generic.List<System.Collections.Generic.List<IHeroDataReadOnly>> _rightTeams;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.Defeat;
        }

        #region PopupBehaviour

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // Values are read from _openProperties, the field held by the base class, rather than
            // from the parameter.
            _fightsData = _openProperties.FightsData;
            _leftTeams = _openProperties.LeftTeams;
            _rightTeams = _openProperties.RightTeams;

            ShowNoCurrencies();
        }

        #endregion PopupBehaviour

        #region OnButtonClicked
        
        public void OnOkClicked()
        {
            OnCloseButtonClicked();
        }

        public void OnUpgradeClicked()
        {
        }

        public void OnSummonClicked()
        {
        }

        public void OnForgeClicked()
        {
        }

        public void OnStatsClicked()
        {
            // The same list references are handed to the stats popup; no copies are made here.
            Context.PopupModel.OpenPopup(Popup.FightStats, new FightStatsBehaviour.FightStatsProperties
            {
                FightsData = _fightsData,
                LeftTeams = _leftTeams,
                RightTeams = _rightTeams
            });
        }

        #endregion OnButtonClicked
    }
}
