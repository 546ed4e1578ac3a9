/*
 * Drives the campaign screen. Once the game context is ready it marks this loop as Campaign. On
 * activation it calls ShowNoCurrencies and turns on the campaign fight view, and on deactivation
 * it turns that view off again.
 */
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalleMex.Presentation
{
    public class CampaignBehaviour : LoopBehaviour<PopupProperties>
    {
        public CampaignFightBehaviour CampaignFightBehaviour;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // Assigned after the base call, so this value is the one in place when the method
            // returns.
            CoreLoop = global::CoreLoop.Campaign;
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);
            ShowNoCurrencies();
            CampaignFightBehaviour.ActivateView();
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            CampaignFightBehaviour.DeactivateView();
        }
    }
}
