/*
 * Popup that previews advancing one hero and, on confirmation, queues the advance command. It
 * shows the current level, the current level cap, the cap after advancing, current and next-level
 * power, and the advance price. OnGameContextReady sets the popup id. OnActivateStarted stores the
 * hero passed in OpenProperties and draws every widget from it. OnAdvanceClicked reads that stored
 * hero, so it only works after the popup has been activated.
 */
using System.Collections.Generic;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroAdvanceBehaviour : PopupBehaviour<HeroAdvanceBehaviour.OpenProperties>
    {


        public TextMeshProUGUI LevelCapFromText;
        public TextMeshProUGUI LevelCapToText;
        public TextMeshProUGUI LevelValueText;
        public TextMeshProUGUI PowerText;
        public TextMeshProUGUI PowerRiseText;

        public HeroStatsWidget HeroStatsWidget;
        public PriceListWidget Price;
        public TextButtonElement AdvanceButton;

        private IHeroDataReadOnly _heroData;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.HeroAdvance;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _heroData = properties.HeroData;

            HeroStatsWidget.Draw(_heroData);

            LevelValueText.text = _heroData.GetLevel().ToString();

            // The hero's own MaxLevel is the "from" side of the cap change; the "to" side comes
            // from the advancing definition below.
            LevelCapFromText.text = _heroData.MaxLevel.ToString();

            // The definition is looked up for the level one above the current level together with
            // the hero's star count, and its max_level is shown as the cap after advancing; for a
            // hero at level 30 this asks for level 31.
            HeroAdvancingData advanceData = Context.GameContext.DefinitionsModel.HeroAdvancingDefModel.GetDefinition(_heroData.GetLevel() + 1, false, _heroData.GetStars(), true);
            LevelCapToText.text = advanceData.max_level.ToString();

            PowerText.text = Utils.NumberFormatter.ToFormattedString(_heroData.Power);
            // NextLevelPower is shown beside Power as the value the hero rises to.
            PowerRiseText.text = Utils.NumberFormatter.ToFormattedString(_heroData.NextLevelPower);

            List<Price> advancePrice = GameContext.HeroModelReadOnly.GetAdvancePrice(_heroData.InstId);
            Price.DrawPrice(advancePrice);

            gameObject.SetActive(true);
        }

        public class OpenProperties : PopupProperties
        {
            public IHeroDataReadOnly HeroData;
        }


        public void OnAdvanceClicked()
        {
            // The price is fetched again at click time instead of reusing the one drawn on
            // activation, so the amount check uses whatever the model returns now.
            List<Price> advancePrice = GameContext.HeroModelReadOnly.GetAdvancePrice(_heroData.InstId);
            if (GameContext.PriceModelReadOnly.CheckAmount(advancePrice))
            {
                // The command is queued only after CheckAmount passes, and the popup closes right
                // after queuing it.
                AddCommand(new AdvanceHeroCommandInputData()
                {
                    HeroInstId = _heroData.InstId,
                }, false);
                OnCloseButtonClicked();
            }
            else
            {
                // On a failed check nothing is queued; the button shows a red message and the
                // popup stays open.
                AdvanceButton.ShowNegativeResponse(Color.red, "Not enough resources...");
            }
        }
    }
}
