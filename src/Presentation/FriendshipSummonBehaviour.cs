/*
 * Runs the friendship summon cage, paid in hearts, with one- and ten-summon buttons and no free
 * option. Prices are cached when the context is ready and then used to lock or unlock each button,
 * both afterwards and on every currency change. A click checks the flags, currency and storage,
 * records the option and plays the cage animation. The animation's finish handler sends the summon
 * command and registers a one-shot handler that opens the new-heroes popup. Closing that popup
 * unlocks the next summon.
 */
namespace DalleMex.Presentation
{
    using System;
    
    using DalleMex.Common;
    using DalleMex.CatsApplication;    
    using DalleMex.Game;
    using static DalleMex.Game.CurrencyModel;
    using static DalleMex.Game.HeroModel;

    using UnityEngine;

    public class FriendshipSummonBehaviour : CageBehaviour
    {
        ////=======================================================================
        // Variables

        /// <summary>
        /// The price for one summon.
        /// </summary>
        private Price _oneSummonPrice;

        /// <summary>
        /// The price for ten summon.
        /// </summary>
        private Price _tenSummonPrice;

        /// <summary>
        /// Chosen summon type
        /// </summary>
        private DalleMex.Presentation.SummonOption _selectedSummonOption;

        ////=======================================================================
        // Methods

        /// <summary>
        /// Called then context of popup is ready. Meaning that model data are set.
        /// </summary>
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // The currency display shows the hearts balance that pays for these summons.
            SetCurrencyType(GameCurrency.Hearts);

            // Both prices are read once here. InvalidateButtons and the click handlers compare
            // against these cached values.
            _oneSummonPrice = GameContext.GachasModelReadOnly.GetPriceForOneGacha(Gacha.FriendSummon);
            _tenSummonPrice = GameContext.GachasModelReadOnly.GetPriceForTenGacha(Gacha.FriendSummon);
            Release1Button.DrawPrice(_oneSummonPrice);
            Release10Button.DrawPrice(_tenSummonPrice);
        }

        public override void AfterGameContextReady()
        {
            base.AfterGameContextReady();
            // InvalidateButtons reads the prices cached in OnGameContextReady, so it has to run
            // after them.
            InvalidateButtons();
        }

        /// <summary>
        /// Regsiters events triggered in this object.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnPopupCloseCompletedEvent>(OnPopupCloseCompletedHandler);
        }

        /// <summary>
        /// Unregisters events triggered in this object.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnPopupCloseCompletedEvent>(OnPopupCloseCompletedHandler);
            // Removes a one-shot hero handler still pending if the view is torn down before the
            // summon result arrives.
            EventAggregatorGame.Unregister<OnHeroesAddedEvent>(OnOneHeroAdded);
            EventAggregatorGame.Unregister<OnHeroesAddedEvent>(OnTenHeroAdded);
        }

        /// <summary>
        /// Called on activation of this view.
        /// </summary>
        public override void OnActivateView()
        {
            base.OnActivateView();
            // Activation unlocks summoning even if an earlier cycle never reached the popup close.
            _summonUnlocked = true;
        }

        ////=======================================================================
        // Private Methods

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
        /// Called when Release one button is pressed.
        /// </summary>
        public void OnOneSummonClicked()
        {
            // Both flags must be set. _summonUnlocked stays cleared until the new-heroes popup
            // closes, IsInteractable until the heroes arrive.
            if (!_summonUnlocked || !IsInteractable)
            {
                return;
            }

            // A click without enough hearts gets a red message on its button and starts nothing,
            // instead of raising a currency event.
            if (!GameContext.PriceModelReadOnly.CheckAmount(_oneSummonPrice))
            {
                Release1Button.ShowNegativeResponse(Color.red,"Not enough resources...");
                return;
            }

            // One hero needs room for one in storage, otherwise the storage popup opens.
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
        /// Called when Relase 10 button is pressed.
        /// </summary>
        public override void OnTenSummonClicked()
        {
            if (!_summonUnlocked || !IsInteractable)
            {
                return;
            }

            if (!GameContext.PriceModelReadOnly.CheckAmount(_tenSummonPrice))
            {
                Release10Button.ShowNegativeResponse(Color.red,"Not enough resources...");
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

        /// <summary>
        /// Called when cage summon animation is finished.
        /// </summary>
        protected override void OnCageSummonAnimationFinished()
        {
            base.OnCageSummonAnimationFinished();

            // The friendship definition is looked up on each finish; only its id goes into the
            // command.
            var definition = GameContext.DefinitionsModel.GachaDefModel.GetDefinition(Gacha.FriendSummon.ToString());

            // Only One and Ten are handled. SummonOption.Free, which this cage never sets, would
            // reach the default and throw.
            switch (_selectedSummonOption)
            {
                case SummonOption.One:
                    IsInteractable = false;
                    // The one-shot handler is registered before the command is added so it is
                    // already listening for the result.
                    EventAggregatorGame.RegisterOnce<OnHeroesAddedEvent>(OnOneHeroAdded);
                    AddCommand(new GachaSummonCommandInputData { IsTen = false, GachaDefId = definition.def_id}, false);
                    break;
                case SummonOption.Ten:
                    IsInteractable = false;
                    EventAggregatorGame.RegisterOnce<OnHeroesAddedEvent>(OnTenHeroAdded);
                    AddCommand(new GachaSummonCommandInputData { IsTen = true, GachaDefId = definition.def_id }, false);
                    break;
                default:
                    throw new Exception("Unhandled summon option: " + _selectedSummonOption);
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
            Context.PopupModel.OpenPopup(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties
            {
                SummonType = SummonType.Friendship,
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
            // ShowCount is false for a single hero and true in the ten-hero handler.
            Context.PopupModel.OpenPopup(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties
            {
                SummonType = SummonType.Friendship,
                ShowCount = false,
                Heroes = evt.Heroes,
                NewHeroes = evt.NewHeroes
            });
        }

        /// <summary>
        /// Called when on currency changed.
        /// </summary>
        /// <param name="evt">Event of OnCurrencyChangedEvent</param>
        protected override void OnCurrencyChangedHandler(OnCurrencyChangedEvent evt)
        {
            // Any currency change re-runs the affordability check, so the buttons follow the
            // hearts balance.
            InvalidateButtons();
        }

        /// <summary>
        /// Invalidates the buttons.
        /// </summary>
        private void InvalidateButtons()
        {
            // Each button is checked on its own against its cached price. For example, with 5
            // hearts, a one price of 1 and a ten price of 10, the one button unlocks and the ten
            // button is locked with the message.
            if (!GameContext.PriceModelReadOnly.CheckAmount(_tenSummonPrice))
            {
                Release10Button.Lock("Not enough resources...");
            }
            else
            {
                Release10Button.Unlock();
            }

            if (!GameContext.PriceModelReadOnly.CheckAmount(_oneSummonPrice))
            {
                Release1Button.Lock("Not enough resources...");
            }
            else
            {
                Release1Button.Unlock();
            }
        }
    }
}
