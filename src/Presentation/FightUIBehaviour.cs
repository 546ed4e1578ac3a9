/*
 * Sets the campaign full-screen text for wave and stage outcomes, choosing win and loss lines at
 * random from fixed lists. It also shows or hides the help panel from UI button handlers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Shared.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.CatsApplication;

namespace DalleMex.Presentation {
    public class FightUIBehaviour : Behaviour {
        private readonly List<string> _stageWonMessages = new List<string> { "Stage Won", "Stage Won", "Stage Won <3", "Stage Won <3", "Stage Won ^_^" };
        private readonly List<string> _stageLostMessages = new List<string> { "Stage Lost", "Stage Lost", "Stage Lost :(", "Stage Lost :(", "Stage Lost :'(", "Stage Looost", "You Died" };
        private readonly List<string> _bossMessages = new List<string> { "Boss", "Boss!", "Boss incoming", "Boss incoming!", "Boss fight", "Boss fight!" };

        public CampaignFullScreenText CampaignFullScreenText;

        public GameObject HelpPanel;

        private bool _isBossStage;
        private string _totalWaves;

        public override void OnGameContextReady() {
            base.OnGameContextReady();
        }

        /// <summary>
        /// Wave results show one fixed text; only stage results vary.
        /// </summary>
        private void OnWaveWon() {
            CampaignFullScreenText.SetText("Wave Cleared");
        }

        private void OnStageLost() {
            CampaignFullScreenText.SetText(_stageLostMessages.Random());
        }

        private void OnStageWon() {
            CampaignFullScreenText.SetText(_stageWonMessages.Random());
        }

        /// <summary>
        /// Opening and closing only toggle the panel's active state, so its contents persist
        /// between openings.
        /// </summary>
        public void OnHelpClicked() {
            HelpPanel.gameObject.SetActive(true);
        }

        public void OnCloseHelpClicked() {
            HelpPanel.gameObject.SetActive(false);
        }
    }
}
