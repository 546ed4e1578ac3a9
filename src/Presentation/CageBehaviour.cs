namespace DalleMex.Presentation
{
    using TMPro;
    using DalleMex.Common;
    using DalleMex.CatsApplication;
    using DalleMex.Game;
    using static DalleMex.Game.CurrencyModel;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Base class for the summon cages. It holds the shared buttons, currency display and summon
    /// lock, and subclasses supply the summon logic.
    /// </summary>
    public class CageBehaviour : Behaviour
	{
        ////=======================================================================
        // Variables

        /// <summary>
        /// Animates the cage.
        /// </summary>
		public Animator Animator;

        /// <summary>
        /// Animates the cage objects.
        /// </summary>
		public Animator EffectAnimator;

        /// <summary>
        /// The currency behaviour.
        /// </summary>
		public CurrencyBehaviour CurrencyBehaviour;

        /// <summary>
        /// Release 1 summon button.
        /// </summary>
		public PriceButtonElement Release1Button;

        /// <summary>
        /// Release 10 summon button.
        /// </summary>
		public PriceButtonElement Release10Button;

        /// <summary>
        /// Release Free summon button.
        /// </summary>
		public Button ReleaseFreeButton;

        /// <summary>
        /// Text with time to free summon release.
        /// </summary>
		public TextMeshProUGUI FreeText;

        /// <summary>
        /// Switch if the summon process is finished and new summon can begin. 
        /// </summary>
        protected bool _summonUnlocked;

        ////=======================================================================
        // Protected Methods

        /// <summary>
        /// Sets the data for currency values.
        /// </summary>
        /// <param name="currencyType">Type of the currency.</param>
        protected void SetCurrencyType(GameCurrency currencyType)
        {
            // The second argument to SetCurrencyData is passed as true.
            var data = GameContext.CurrencyModelReadOnly.GetCurrencyData(currencyType);
            CurrencyBehaviour.SetCurrencyData(data, true);
        }

        /// <summary>
        /// Regsiters events triggered in this object.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<OnCurrencyChangedEvent>(OnCurrencyChangedHandler);
        }

        /// <summary>
        /// Unregisters events triggered in this object.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<OnCurrencyChangedEvent>(OnCurrencyChangedHandler);
        }

        ////=======================================================================
        // Virtual Methods

        /// <summary>
        /// Called when on currency changed.
        /// </summary>
        /// <param name="evt">Event of OnCurrencyChangedEvent</param>
        protected virtual void OnCurrencyChangedHandler(OnCurrencyChangedEvent evt)
        {
        }

        /// <summary>
        /// Called when Release 10 button is clicked.
        /// </summary>
        public virtual void OnTenSummonClicked()
        {
        }

        /// <summary>
        /// Plays the cage summon animation and after ends call OnCageSummonAnimationFinished.
        /// </summary>
        protected void PlayCageSummonAnimation()
        {
            // No animation is played here; the finished callback runs straight away in the same
            // call.
            OnCageSummonAnimationFinished();
        }

        /// <summary>
        /// Called when cage summon animation is finished.
        /// </summary>
        protected virtual void OnCageSummonAnimationFinished()
        {
            // The effect object is hidden before subclasses issue their summon commands.
            EffectAnimator.gameObject.SetActive(false);
        }
        
        ////=======================================================================
        // Public Methods

        /// <summary>
        /// Called on activation of this view.
        /// </summary>
        public virtual void OnActivateView()
        {
            // Activation always restores input and hides any leftover effect.
            IsInteractable = true;
            EffectAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called on deactivation of this view.
        /// </summary>
        public virtual void OnDeactivateView()
        {
        }

        /// <summary>
        /// Shows the insufficient storage popup.
        /// </summary>
        protected void ShowInsufficientStoragePopup()
        {
            Context.PopupModel.OpenPopup(Popup.InfoPopup, new InfoPopupBehaviour.OpenProperties
            {
                Title = "Insufficient storage capacity",
                Message = "Buy more storage in Training Camp."
            });
        }

        /// <summary>
        /// Unlock summon
        /// </summary>
        public void UnlockSummon()
        {
            // Lets outside code end the summon lock without the NewHeroes popup closing.
            _summonUnlocked = true;
        }
    }
}
