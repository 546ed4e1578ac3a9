/*
 * Runs the basic-key summon cage: it caches prices and the gacha definition when the context is
 * ready, swaps the paid one-summon button for a free button whenever the free-summon timer reaches
 * zero, and counts that timer down through Tick. A click checks interaction, currency and storage,
 * stores the chosen option and plays the cage animation, whose finish handler sends the summon
 * command. The handler also registers a one-shot hero-added handler that opens the new-heroes
 * popup. Closing that popup unlocks the next summon.
 */
namespace DalleMex.Presentation
{
    using System;

    using DalleMex.Common;
    using DalleMex.CatsApplication;
    using DalleMex.Game;
    using static DalleMex.Game.CurrencyModel;
    using static DalleMex.Game.GachasModel;
    using static DalleMex.Game.HeroModel;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class BasicSummonBehaviour : CageBehaviour, ITickable
    {
        public Image NotificationIcon;
        /// <summary>
        /// Seconds until the next free basic summon, as last read from the gachas model. Zero or
        /// below means the free summon is available, and both InvalidateButtons and Tick use that
        /// to pick the layout and stop the countdown.
        /// </summary>
        private double _secondsToFreeBasicSummon;

        /// <summary>
        /// Time.realtimeSinceStartup of the last countdown refresh. It is reset to 0 when the
        /// context is ready, so the first tick after more than a second of runtime refreshes at
        /// once.
        /// </summary>
        private float _lastUpdate;

        /// <summary>
        /// Read once when the context is ready and drawn on the button. A click still charges the
        /// tutorial price instead while the override flag is set.
        /// </summary>
        private Price _oneSummonPrice;

        private Price _tenSummonPrice;

        private GachaDefData _definition;

        /// <summary>
        /// Carries the choice made in a click handler to OnCageSummonAnimationFinished, which turns
        /// it into a summon command.
        /// </summary>
        private DalleMex.Presentation.SummonOption _selectedSummonOption;

        /// <summary>
        /// Called then context of popup is ready. Meaning that model data are set.
        /// </summary>
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            SetCurrencyType(GameCurrency.BasicKey);

            // InvalidateButtons runs before the prices and definition are cached because it only
            // needs the free-summon timer.
            InvalidateButtons();
            _lastUpdate = 0f;

            _definition = GameContext.DefinitionsModel.GachaDefModel.GetDefinition(Gacha.BasicSummon.ToString());
            _oneSummonPrice = GameContext.GachasModelReadOnly.GetPriceForOneGacha(Gacha.BasicSummon);
            _tenSummonPrice = GameContext.GachasModelReadOnly.GetPriceForTenGacha(Gacha.BasicSummon);
            Release1Button.DrawPrice(_oneSummonPrice);
            Release10Button.DrawPrice(_tenSummonPrice);
        }

        /// <summary>
        /// Invalidates buttons.
        /// </summary>
        private void InvalidateButtons()
        {
            // The timer is read fresh from the model here and cached for Tick.
            _secondsToFreeBasicSummon = GameContext.GachasModelReadOnly.SecondsToFreeGacha(Gacha.BasicSummon);

            // At zero or below, the free button and notification replace the paid one-summon
            // button. Otherwise the countdown text is shown and filled in.
            if (_secondsToFreeBasicSummon <= 0)
            {
                ReleaseFreeButton.gameObject.SetActive(true);
                // The notification is shown here and hidden again in the else branch once the
                // free summon has been used.
                NotificationIcon.gameObject.SetActive(true);

                Release1Button.gameObject.SetActive(false);
                FreeText.gameObject.SetActive(false);
            }
            else
            {
                ReleaseFreeButton.gameObject.SetActive(false);
                NotificationIcon.gameObject.SetActive(false);

                Release1Button.gameObject.SetActive(true);
                FreeText.gameObject.SetActive(true);

                InvalidateTime();
            }
        }

        /// <summary>
        /// Invalidates time.
        /// </summary>
        private void InvalidateTime()
        {
            // The cast to int truncates, so 59.7 seconds is shown as 59.
            FreeText.text = $"free in {TimeUtils.FormatRemainingTime((int)_secondsToFreeBasicSummon, false)}";
        }

        /// <summary>
        /// Regsiters events triggered in this object.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // The hero-added handlers are not registered here; OnCageSummonAnimationFinished
            // registers one of them once per summon.
            EventAggregatorGame.Register<OnFreeGachaUsedEvent>(OnBasicSummonChanged);
            EventAggregator.Register<OnPopupCloseCompletedEvent>(OnPopupCloseCompletedHandler);
        }

        /// <summary>
        /// Unregisters events triggered in this object.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<OnFreeGachaUsedEvent>(OnBasicSummonChanged);
            EventAggregator.Unregister<OnPopupCloseCompletedEvent>(OnPopupCloseCompletedHandler);
            // Removes a one-shot hero handler still pending if the view is torn down before the
            // summon result arrives.
            EventAggregatorGame.Unregister<OnHeroesAddedEvent>(OnOneHeroAdded);
            EventAggregatorGame.Unregister<OnHeroesAddedEvent>(OnTenHeroAdded);
        }

        /// <summary>
        /// Called when popup is closed.
        /// </summary>
        /// <param name="evt">Event data of popup.</param>
        private void OnPopupCloseCompletedHandler(OnPopupCloseCompletedEvent evt)
        {
            if (evt.PopupId == Popup.NewHeroes)
            {
                // Closing the new-heroes popup ends a summon cycle and allows the next click.
                _summonUnlocked = true;
            }
        }

        /// <summary>
        /// Will be called when a free summon has been used.
        /// </summary>
        /// <param name="evt">Event.</param>
        private void OnBasicSummonChanged(OnFreeGachaUsedEvent evt)
        {
            // Free-summon events for other gachas are ignored.
            if (evt.GachaId != Gacha.BasicSummon)
            {
                return;
            }

            InvalidateButtons();
        }

        /// <summary>
        /// Called when on currency changed.
        /// </summary>
        /// <param name="evt">Event of OnCurrencyChangedEvent</param>
        protected override void OnCurrencyChangedHandler(OnCurrencyChangedEvent evt)
        {
            // Any currency change re-reads the free-summon timer and redraws the buttons.
            InvalidateButtons();
        }

        /// <summary>
        /// Called on activation of this view.
        /// </summary>
        public override void OnActivateView()
        {
            base.OnActivateView();
            // Activation unlocks summoning even if an earlier cycle never reached the popup close,
            // and registers this view for ticks so the countdown runs.
            _summonUnlocked = true;
            PresentationContext.AddTickableBehaviour(this);
        }

        /// <summary>
        /// Called on deactivation of this view.
        /// </summary>
        public override void OnDeactivateView()
        {
            base.OnDeactivateView();
            PresentationContext.RemoveTickableBehaviour(this);
        }

        /// <summary>
        /// Tick method
        /// </summary>
        public void Tick()
        {
            // With the free summon available there is nothing to count down, so ticks do nothing
            // until InvalidateButtons reads a positive timer again.
            if (_secondsToFreeBasicSummon <= 0)
            {
                return;
            }

            // Refreshes only after more than one second: with _lastUpdate at 10.0, a tick at 10.8
            // is skipped and one at 11.2 refreshes.
            if (Time.realtimeSinceStartup - _lastUpdate <= 1)
            {
                return;
            }

            _lastUpdate = Time.realtimeSinceStartup;
            double oldSecondsToFree = _secondsToFreeBasicSummon;

            _secondsToFreeBasicSummon = GameContext.GachasModelReadOnly.SecondsToFreeGacha(Gacha.BasicSummon);
            InvalidateTime();

            // Only the crossing from positive to zero or below rebuilds the buttons, bringing up
            // the free button and notification.
            if (oldSecondsToFree > 0 && _secondsToFreeBasicSummon <= 0)
            {
                InvalidateButtons();
            }
        }

        /// <summary>
        /// Called when Release free button is clicked.
        /// </summary>
        public void OnFreeSummonClicked()
        {
            // Both flags must be set. _summonUnlocked stays cleared until the new-heroes popup
            // closes, IsInteractable until the heroes arrive.
            if (!_summonUnlocked || !IsInteractable)
            {
                return;
            }

            // Storage is checked before free availability, so a full storage shows the storage
            // popup even when no free summon is ready.
            if (!GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(1))
            {
                ShowInsufficientStoragePopup();
                return;
            }

            // If no free gacha is available, the click does nothing.
            if (GameContext.GachasModelReadOnly.CheckFreeGacha(Gacha.BasicSummon))
            {
                IsInteractable = false;
                _summonUnlocked = false;
                _selectedSummonOption = SummonOption.Free;
                PlayCageSummonAnimation();
            }
        }

        /// <summary>
        /// Called when Release one button is clicked.
        /// </summary>
        public void OnOneSummonClicked()
        {
            if (!_summonUnlocked || !IsInteractable)
            {
                return;
            }

            var price = _oneSummonPrice;
            // While the override flag at index 8 is set, the tutorial gacha's price is checked
            // instead of the cached one.
            if (Context.GachaOverrider.GachaOverrided[8])
            {
                price = GameContext.GachasModelReadOnly.GetPriceForOneGacha(Gacha.BasicSummonTutorial);
            }

            if (!GameContext.PriceModelReadOnly.CheckAmount(price))
            {
                // With too little currency, nothing is summoned and a CurrencyAddedEvent naming
                // the price's currency is raised instead.
                EventAggregator.Trigger(new CurrencyBehaviour.CurrencyAddedEvent
                {
                    Currency = (GameCurrency)price.Id
                });
                return;
            }

            if (!GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(1))
            {
                ShowInsufficientStoragePopup();
                return;
            }

            // Both flags are cleared before the animation so further clicks are ignored while the
            // summon runs.
            IsInteractable = false;
            _summonUnlocked = false;
            _selectedSummonOption = SummonOption.One;
            PlayCageSummonAnimation();
        }

        /// <summary>
        /// Called when Relase 10 button is clicked.
        /// </summary>
        public override void OnTenSummonClicked()
        {
            if (!_summonUnlocked || !IsInteractable)
            {
                return;
            }

            var price = _tenSummonPrice;
            if (Context.GachaOverrider.GachaOverrided[8])
            {
                price = GameContext.GachasModelReadOnly.GetPriceForTenGacha(Gacha.BasicSummonTutorial);
            }

            if (!GameContext.PriceModelReadOnly.CheckAmount(price))
            {
                EventAggregator.Trigger(new CurrencyBehaviour.CurrencyAddedEvent
                {
                    Currency = (GameCurrency)price.Id
                });
                return;
            }

            // Ten heroes need room for ten in storage.
            if (!GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(10))
            {
                ShowInsufficientStoragePopup();
                return;
            }

            IsInteractable = false;
            _summonUnlocked = false;
            _selectedSummonOption = SummonOption.Ten;
            PlayCageSummonAnimation();
        }

        ////=======================================================================
        // Private Methods

        /// <summary>
        /// Called when cage summon animation is finished.
        /// </summary>
        protected override void OnCageSummonAnimationFinished()
        {
            // The base call hides the effect animator. In the base class, PlayCageSummonAnimation
            // calls this method directly, so this runs within the click.
            base.OnCageSummonAnimationFinished();

            var tutorialGacha = false;
            var gachaDefId = _definition.def_id;
            // With the override flag at index 8 set, the command uses the tutorial gacha's
            // definition id instead of the basic one.
            if (Context.GachaOverrider.GachaOverrided[8])
            {
                var tutorialDefinition = GameContext.DefinitionsModel.GachaDefModel.GetDefinition(Gacha.BasicSummonTutorial.ToString());
                gachaDefId = tutorialDefinition.def_id;
                tutorialGacha = true;
            }

            switch (_selectedSummonOption)
            {
                case SummonOption.Free:
                    IsInteractable = false;
                    // The one-shot handler is registered before the command is added so it is
                    // already listening for the result. A free summon shows the single-hero popup
                    // like a one summon.
                    EventAggregatorGame.RegisterOnce<OnHeroesAddedEvent>(OnOneHeroAdded);
                    AddCommand(new FreeGachaSummonCommandInputData { GachaDefId = gachaDefId }, false);
                    break;
                case SummonOption.One:
                    IsInteractable = false;
                    EventAggregatorGame.RegisterOnce<OnHeroesAddedEvent>(OnOneHeroAdded);
                    AddCommand(new GachaSummonCommandInputData { IsTen = false, GachaDefId = gachaDefId}, false);
                    break;
                case SummonOption.Ten:
                    IsInteractable = false;
                    EventAggregatorGame.RegisterOnce<OnHeroesAddedEvent>(OnTenHeroAdded);
                    AddCommand(new GachaSummonCommandInputData { IsTen = true, GachaDefId = gachaDefId }, false);
                    break;
                default:
                    // Any other option value throws.
                    throw new Exception("Unhandled summon option: " + _selectedSummonOption);
            }

			// After a tutorial summon, the regular basic gacha's timer is started with its own
			// definition id. A request to switch the tutorial override off is also raised.
			if (tutorialGacha)
            {
                AddCommand(new StartGachaTimerInput { GachaDefId = _definition.def_id }, false);
                PresentationContext.EventAggregator.Trigger(new GachaOverrider.GachaOverrideRequestedEvent
                { GachaId = Gacha.BasicSummonTutorial, Override = false });
            }
        }

        /// <summary>
        /// Called when ten heroes were added.
        /// </summary>
        /// <param name="evt">Event enum of OnHeroesAddedEvent.</param>
        private void OnTenHeroAdded(OnHeroesAddedEvent evt)
        {
            // Interaction comes back here, but _summonUnlocked stays false until the popup closes,
            // so clicks remain blocked in between.
            IsInteractable = true;
            // ShowCount is true for a ten-hero result and false for a single hero.
            Context.PopupModel.OpenPopup(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties
            {
                SummonType = SummonType.Basic,
                ShowCount = true,
                Heroes = evt.Heroes,
                NewHeroes = evt.NewHeroes
            });
        }

        /// <summary>
        /// Called when one hero was added.
        /// </summary>
        /// <param name="evt">Event enum of OnHeroesAddedEvent.</param>
        private void OnOneHeroAdded(OnHeroesAddedEvent evt)
        {
            IsInteractable = true;
            Context.PopupModel.OpenPopup(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties
            {
                SummonType = SummonType.Basic,
                ShowCount = false,
                Heroes = evt.Heroes,
                NewHeroes = evt.NewHeroes
            });
        }
    }
}
