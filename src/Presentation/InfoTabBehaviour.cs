/*
 * Renders the info tab of a hero screen: profession, stats, power, and either the level-up area
 * or, in read-only mode, the hero's skills. `Draw` decides which action fits the hero: level up,
 * advance, or a maximum-level notice. It shows the matching price, and `RefreshCurrencies` shows
 * the currencies that price needs. A hero recalculation event for the displayed hero redraws the
 * tab. The level-up and advance handlers either queue a command or open follow-up popups.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    public class InfoTabBehaviour : HeroTabBehaviour
    {

        public TextMeshProUGUI PowerText;
        public TextMeshProUGUI ProfessionText;
        public HeroStatsWidget HeroStatsWidget;
        public TextMeshProUGUI MaximumLevelReachedText;
        public Image ProfessionImage;
        public PriceListWidget Price;
        public TextButtonElement LevelUpButton;
        public TextButtonElement AdvanceButton;
        public GameObject LevelPanel;
        public GameObject SkillsPanel;
        public SkillRowBehaviour[] HeroSkills;
        public SkillRowBehaviour[] LeaderSkills;
        public Camera Camera;


        /// <summary>
        /// Stored so that redraws triggered by recalculation events keep the same mode that the
        /// last `Draw` call used.
        /// </summary>
        private bool _readOnly;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            
            // Game events
            EventAggregatorGame.Register<HeroModel.OnRecalculatedEvent>(OnRecalculated, HandlerPriority.HIGH);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            // Game events
            EventAggregatorGame.Unregister<HeroModel.OnRecalculatedEvent>(OnRecalculated);
        }


        /// <summary>
        /// Stores the hero and mode first, because `RefreshCurrencies`, `DrawSkills` and the event
        /// handler all read these fields.
        /// </summary>
        public override void Draw(IHeroDataReadOnly heroData, bool readOnly)
        {
            _readOnly = readOnly;
            _heroData = heroData;
            
            ProfessionText.text = _heroData.GetProfessionName();
            ProfessionImage.sprite = AssetModel.GetSprite(_heroData.GetProfessionIcon());
            
            HeroStatsWidget.Draw(_heroData);
            PowerText.text = _heroData.Power.ToFormattedString();

            // Read-only views swap the level panel for the skills panel. Skills are only drawn in
            // that mode.
            if (_readOnly)
            {
                LevelPanel.gameObject.SetActive(false);
                SkillsPanel.gameObject.SetActive(true);
                DrawSkills();
            }
            else
            {
                LevelPanel.gameObject.SetActive(true);
                SkillsPanel.gameObject.SetActive(false);                
            }

            // The checks run in order. Read-only or fake heroes get no action buttons and still
            // show the level-up price. A hero who can level up gets Level Up. Otherwise Advance is
            // offered if possible. Failing both, the price is cleared with null and the
            // maximum-level text is shown.
            if (_heroData == null || readOnly || _heroData.IsFake())
            {
                LevelUpButton.gameObject.SetActive(false);
                AdvanceButton.gameObject.SetActive(false);
                MaximumLevelReachedText.gameObject.SetActive(false);
                DrawPrice();
            }
            else if (GameContext.HeroModelReadOnly.CanlevelUp(_heroData.InstId))
            {
                LevelUpButton.gameObject.SetActive(true);
                AdvanceButton.gameObject.SetActive(false);
                MaximumLevelReachedText.gameObject.SetActive(false);
                DrawPrice();
            }
            else
            {
                LevelUpButton.gameObject.SetActive(false);
                if (GameContext.HeroModelReadOnly.CanAdvance(_heroData.InstId))
                {
                    AdvanceButton.gameObject.SetActive(true);
                    MaximumLevelReachedText.gameObject.SetActive(false);
                    DrawAdvancePrice();
                }
                else
                {
                    AdvanceButton.gameObject.SetActive(false);
                    Price.DrawPrice(null);
                    MaximumLevelReachedText.gameObject.SetActive(true);
                }
            }

            // Refreshed last so the currency display matches the price chosen above.
            RefreshCurrencies();
        }

        public override void Show()
        {
            base.Show();
            RefreshCurrencies();
        }

        /// <summary>
        /// Does nothing unless both this tab and its parent are active. For a null or fake hero
        /// nothing is called, so the previous currency display stays as it was.
        /// </summary>
        private void RefreshCurrencies()
        {
            if (!IsActive || !_parent.IsActive)
                return;
            if (_heroData != null && _heroData.IsFake() == false)
            { 
                // Uses the same priority as `Draw`: the level-up price first, then the advance
                // price, and otherwise an empty list, which shows no currencies.
                if (GameContext.HeroModelReadOnly.CanlevelUp(_heroData.InstId))
                {
                    var prices = GameContext.HeroModelReadOnly.GetLevelUpPrice(_heroData.GetLevel());
                    ShowCurrenciesFromPrice(prices);
                }
                else if (GameContext.HeroModelReadOnly.CanAdvance(_heroData.InstId))
                {
                    var prices = GameContext.HeroModelReadOnly.GetAdvancePrice(_heroData.InstId);
                    ShowCurrenciesFromPrice(prices);                    
                }
                else
                {
                    ShowCurrenciesFromPrice(new List<Price>());
                }
            }
        }

        /// <summary>
        /// Fills skill rows by index. Rows beyond the hero's skill count are hidden, and skills
        /// beyond the number of rows are not shown.
        /// </summary>
        private void DrawSkills()
        {
            int i = 0;
            foreach (var skillRow in HeroSkills)
            {
                if (i < _heroData.Skills.Count)
                {
                    var skill = _heroData.Skills[i];
                    // A skill is locked while the hero is below its required level. For example, a
                    // hero at level 4 with a skill that requires 5 sees it locked.
                    bool locked = _heroData.GetLevel() < skill.level_required;
                    skillRow.SetSkillData(skill, false, locked, AssetModel);
                }
                else
                {
                    skillRow.Hide();
                }
                i++;
            }
            
            // The index is reset because leader skills are numbered from zero in their own list.
            i = 0;
            foreach (var skillRow in LeaderSkills)
            {
                if (i < _heroData.LeaderSkills.Count)
                {
                    var skill = _heroData.LeaderSkills[i];
                    bool locked = _heroData.GetLevel() < skill.level_required;
                    skillRow.SetSkillData(skill, false, locked, AssetModel);
                }
                else
                {
                    skillRow.Hide();
                }
                i++;
            }
        }

        private void DrawPrice()
        {
            var prices = GameContext.HeroModelReadOnly.GetLevelUpPrice(_heroData.GetLevel());
            Price.DrawPrice(prices);
        }

        private void DrawAdvancePrice()
        {
            var prices = GameContext.HeroModelReadOnly.GetAdvancePrice(_heroData.InstId);
            Price.DrawPrice(prices);
        }

        /// <summary>
        /// Ignores the event while the tab has no parent or the parent is inactive, and ignores
        /// events for other heroes.
        /// </summary>
        private void OnRecalculated(HeroModel.OnRecalculatedEvent evt)
        {
            // need to check if we know about this behaviour....
            if (_parent == null) return; 
            
            if (!_parent.IsActive)
                return;

            if (_heroData != null && _heroData.InstId == evt.HeroData.InstId)
            {
                // Redraws with the event's hero data, which replaces the stored hero, and keeps
                // the current read-only mode.
                Draw(evt.HeroData, _readOnly);
                RefreshCurrencies();
            }
        }

        /// <summary>
        /// The price is looked up for the hero's current level. The command is only queued when the
        /// player can pay, and otherwise the button shows a red "Not enough resources..." response.
        /// </summary>
        public void OnLevelUp()
        {
            var prices = GameContext.HeroModelReadOnly.GetLevelUpPrice(_heroData.GetLevel());
            if(GameContext.PriceModelReadOnly.CheckAmount(prices))
                AddCommand(new LevelUpHeroCommandInputData() { HeroInstId = _heroData.InstId});
            else
                LevelUpButton.ShowNegativeResponse(Color.red, "Not enough resources...");
        }

        public void OnAdvanceClicked()
        {
            Context.PopupModel.OpenPopup<HeroAdvanceBehaviour.OpenProperties>(Popup.HeroAdvance, new HeroAdvanceBehaviour.OpenProperties() {HeroData = _heroData});
        }

        public void OnAllStatsClicked()
        {
            // Passes a camera depth one above this tab's camera for the stats popup.
            Context.PopupModel.OpenPopup<HeroStatsBehaviour.OpenProperties>(Popup.HeroStats, new HeroStatsBehaviour.OpenProperties()
            {
                HeroData = _heroData,
                OverrideCameraDepth = Camera.depth + 1
            });
        }
    }
}
