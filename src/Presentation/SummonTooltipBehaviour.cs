/*
 * Shows a tooltip popup with a title and a gacha chance list, optionally moving its camera to
 * another depth. The camera's starting depth is saved once when the game context is ready.
 */
using DalleMex.Game;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class SummonTooltipBehaviour : PopupBehaviour<SummonTooltipBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public int OverrideCameraDepth;
            public string Title;
            public List<GachaChanceDefData> Chances;
        }

        public TextMeshProUGUI TitleText;
        public GachaChancesBehaviour Chances;
        public Camera Camera;

        private float _cameraDepth;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.SummonTooltip;
            _cameraDepth = Camera.depth;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            
            ShowNoCurrencies();

            // An override of 0 or less restores the saved depth; for example, 5 sets depth 5 and 0
            // goes back to the original.
            Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;
            TitleText.text = properties.Title;
            Chances.Draw(properties.Chances);
        }
    }
}
