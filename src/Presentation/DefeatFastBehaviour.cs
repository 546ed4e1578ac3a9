/*
 * Short defeat popup that shows only the lost count from its open properties, with the currency
 * bar hidden. For example, LostCount 3 shows "Lost: 3". OK closes it through the base close
 * handler.
 */
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

namespace DalleMex.Presentation
{
    public class DefeatFastBehaviour : PopupBehaviour<DefeatFastBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public int LostCount;
        }

        public TextMeshProUGUI LostCountText;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.DefeatFast;
        }

        #region PopupBehaviour

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            ShowNoCurrencies();

            // Reads the count from the base class's _openProperties rather than the parameter.
            LostCountText.text = "Lost: " + _openProperties.LostCount;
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

        #endregion OnButtonClicked
    }
}
