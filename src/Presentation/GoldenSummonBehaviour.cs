/*
 * Drives the golden summon cage: it shows either a free-summon button or a paid one-summon button,
 * counts down to the next free summon, and turns free, one and ten summon clicks into summon
 * commands. A click only records the chosen SummonOption, locks the cage through _summonUnlocked
 * and IsInteractable, and plays the cage animation. OnCageSummonAnimationFinished then reads that
 * option, queues the matching command and registers a one-shot heroes-added handler that reopens
 * interaction and shows the NewHeroes popup. The cage unlocks again only when that popup finishes
 * closing or the view is activated. While the tutorial override for GoldenSummonTutorial is set,
 * prices and the gacha definition id come from the tutorial gacha instead.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  public class GoldenSummonBehaviour : CageBehaviour, ITickable
  {
    public Image NotificationIcon;

    /// <summary>
    /// Cached seconds until the next free golden summon, refreshed by InvalidateButtons and at most
    /// once a second by Tick; zero or below means a free summon is due.
    /// </summary>
    private double _secondsToFreeGoldenSummon;
    /// <summary>
    /// Value of Time.realtimeSinceStartup at the last Tick refresh; reset to 0 on context ready so
    /// the first Tick after that refreshes at once.
    /// </summary>
    private float _lastUpdate;
    /// <summary>
    /// One and ten summon prices of the regular golden gacha, read once when the game context is
    /// ready; the click handlers swap in tutorial prices while the override is set.
    /// </summary>
    private Price _oneSummonPrice;
    private Price _tenSummonPrice;
    private GachaDefData _definition;
    /// <summary>
    /// Set by the click handlers and read after the cage animation ends to choose which command to
    /// queue.
    /// </summary>
    private SummonOption _selectedSummonOption;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      this.SetCurrencyType(GameCurrency.GoldenKey);

      // Fills _secondsToFreeGoldenSummon and picks which buttons are visible before the definition
      // and prices are loaded.
      this.InvalidateButtons();

      this._lastUpdate = 0;

      this._definition = this.GameContext.DefinitionsModel.GachaDefModel.GetDefinition(DalleMex.Game.Gacha.GoldenSummon.ToString(), false);

      this._oneSummonPrice = this.GameContext.GachasModelReadOnly.GetPriceForOneGacha(DalleMex.Game.Gacha.GoldenSummon);
      this._tenSummonPrice = this.GameContext.GachasModelReadOnly.GetPriceForTenGacha(DalleMex.Game.Gacha.GoldenSummon);

      this.Release1Button.DrawPrice(this._oneSummonPrice);
      this.Release10Button.DrawPrice(this._tenSummonPrice);
    }

    /// <summary>
    /// Shows the free button and the notification icon only when golden summon is enabled and the
    /// timer has run out; otherwise shows the paid one-summon button and the countdown text. The
    /// ten-summon button is not touched here.
    /// </summary>
    private void InvalidateButtons()
    {
      this._secondsToFreeGoldenSummon = this.GameContext.GachasModelReadOnly.SecondsToFreeGacha(DalleMex.Game.Gacha.GoldenSummon);
      if (this.Context.GachaDisabler.GachaEnabled[(int)Gacha.GoldenSummon] && this._secondsToFreeGoldenSummon <= 0)
      {
        this.ReleaseFreeButton.gameObject.SetActive(true);
        this.NotificationIcon.gameObject.SetActive(true);
        this.Release1Button.gameObject.SetActive(false);
        this.FreeText.gameObject.SetActive(false);
      }
      else
      {
        this.ReleaseFreeButton.gameObject.SetActive(false);
        this.NotificationIcon.gameObject.SetActive(false);
        this.Release1Button.gameObject.SetActive(true);
        this.FreeText.gameObject.SetActive(true);
        // Only this branch updates the countdown text, because the free button replaces it when a
        // free summon is due.
        this.InvalidateTime();
      }
    }

    private void InvalidateTime()
    {
      if (this.Context.GachaDisabler.GachaEnabled[(int)Gacha.GoldenSummon])
      {
        // The cast truncates fractional seconds before formatting, e.g. 59.9 remaining seconds is
        // formatted as 59.
        this.FreeText.text = "free in " + TimeUtils.FormatRemainingTime((int)this._secondsToFreeGoldenSummon);
      }
      else
      {
        this.FreeText.text = string.Empty;
      }
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      this.EventAggregatorGame.Register<GachasModel.OnFreeGachaUsedEvent>(this.OnGoldenSummonChanged, HandlerPriority.AboveNormal);
      this.EventAggregator.Register<OnPopupCloseCompletedEvent>(this.OnPopupCloseCompletedHandler, HandlerPriority.AboveNormal);
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      this.EventAggregatorGame.Unregister<GachasModel.OnFreeGachaUsedEvent>(this.OnGoldenSummonChanged);
      this.EventAggregator.Unregister<OnPopupCloseCompletedEvent>(this.OnPopupCloseCompletedHandler);
      // Also drops the one-shot heroes-added handlers that OnCageSummonAnimationFinished
      // registers, so one still waiting for its event does not outlive the registration.
      this.EventAggregatorGame.Unregister<HeroModel.OnHeroesAddedEvent>(this.OnOneHeroAdded);
      this.EventAggregatorGame.Unregister<HeroModel.OnHeroesAddedEvent>(this.OnTenHeroAdded);
    }

    /// <summary>
    /// Closing the NewHeroes popup is what lets the cage accept summon clicks again after a summon.
    /// </summary>
    private void OnPopupCloseCompletedHandler(OnPopupCloseCompletedEvent evt)
    {
      if (evt.PopupId == Popup.NewHeroes)
      {
        this._summonUnlocked = true;
      }
    }

    private void OnGoldenSummonChanged(GachasModel.OnFreeGachaUsedEvent evt)
    {
      if (evt.GachaId == Gacha.GoldenSummon)
      {
        this.InvalidateButtons();
      }
    }

    /// <summary>
    /// Any currency change recomputes the free timer and button visibility, not just the golden key
    /// balance.
    /// </summary>
    protected override void OnCurrencyChangedHandler(CurrencyModel.OnCurrencyChangedEvent evt)
    {
      this.InvalidateButtons();
    }

    public override void OnActivateView()
    {
      base.OnActivateView();
      // Clears any summon lock left over from earlier, so the buttons respond on every activation.
      this._summonUnlocked = true;
      // Tick runs only while the view is active; OnDeactivateView removes it again.
      this.PresentationContext.AddTickableBehaviour(this);
    }

    public override void OnDeactivateView()
    {
      base.OnDeactivateView();
      this.PresentationContext.RemoveTickableBehaviour(this);
    }

    public void Tick()
    {
      // Throttled to one refresh per second of real time and skipped while the gacha is disabled
      // or a free summon is already due.
      if (Time.realtimeSinceStartup - this._lastUpdate > 1 && this.Context.GachaDisabler.GachaEnabled[(int)Gacha.GoldenSummon] && this._secondsToFreeGoldenSummon > 0)
      {
        this._lastUpdate = Time.realtimeSinceStartup;
        double oldSeconds = this._secondsToFreeGoldenSummon;
        this._secondsToFreeGoldenSummon = this.GameContext.GachasModelReadOnly.SecondsToFreeGacha(DalleMex.Game.Gacha.GoldenSummon);

        this.InvalidateTime();

        // Swaps the buttons only on the tick where the timer crosses zero, e.g. 1.4 seconds before
        // and -0.2 after; later ticks skip this block because the cached value is no longer
        // positive.
        if (oldSeconds > 0 && this._secondsToFreeGoldenSummon <= 0)
        {
          this.InvalidateButtons();
        }
      }
    }

    public void OnFreeSummonClicked()
    {
      if (!this._summonUnlocked || !this.IsInteractable) return;

      // Storage is checked before the free gacha; if CheckFreeGacha fails the click does nothing
      // and nothing is shown.
      if (!this.GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(1))
      {
        this.ShowInsufficientStoragePopup();
        return;
      }

      if (this.GameContext.GachasModelReadOnly.CheckFreeGacha(DalleMex.Game.Gacha.GoldenSummon))
      {
        this.IsInteractable = false;
        this._summonUnlocked = false;
        this._selectedSummonOption = SummonOption.Free;
        this.PlayCageSummonAnimation();
      }
    }

    public void OnOneSummonClicked()
    {
      if (!this._summonUnlocked || !this.IsInteractable) return;

      Price price = this._oneSummonPrice;
      // While the tutorial override is set, the tutorial gacha's one-summon price replaces the
      // cached golden price.
      if (this.Context.GachaOverrider.GachaOverrided[(int) Gacha.GoldenSummonTutorial])
      {
        price = this.GameContext.GachasModelReadOnly.GetPriceForOneGacha(DalleMex.Game.Gacha.GoldenSummonTutorial);
      }
      // With too little currency no summon happens; a CurrencyAddedEvent is raised for the
      // currency the price is in.
      if (!this.GameContext.PriceModelReadOnly.CheckAmount(price))
      {
        this.EventAggregator.Trigger<CurrencyBehaviour.CurrencyAddedEvent>(new CurrencyBehaviour.CurrencyAddedEvent()
        {
          Currency = (GameCurrency)price.Id
        });

        return;
      }
      // The currency check comes before the storage check, so a player short of both sees the
      // currency response.
      if (!this.GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(1))
      {
        this.ShowInsufficientStoragePopup();
        return;
      }

      this.IsInteractable = false;
      this._summonUnlocked = false;
      this._selectedSummonOption = SummonOption.One;
      this.PlayCageSummonAnimation();
    }

    /// <summary>
    /// Overrides the base handler so the summon screen's ten-summon event also reaches this cage;
    /// it checks the price first, then room for ten heroes.
    /// </summary>
    public override void OnTenSummonClicked()
    {
      if (!this._summonUnlocked || !this.IsInteractable) return;

      Price price = this._tenSummonPrice;
      if (this.Context.GachaOverrider.GachaOverrided[(int)Gacha.GoldenSummonTutorial])
      {
        price = this.GameContext.GachasModelReadOnly.GetPriceForTenGacha(DalleMex.Game.Gacha.GoldenSummonTutorial);
      }
      if (!this.GameContext.PriceModelReadOnly.CheckAmount(price))
      {
        this.EventAggregator.Trigger<CurrencyBehaviour.CurrencyAddedEvent>(new CurrencyBehaviour.CurrencyAddedEvent()
        {
          Currency = (GameCurrency)price.Id
        });

        return;
      }

      if (!this.GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(10))
      {
        this.ShowInsufficientStoragePopup();
        return;
      }

      this.IsInteractable = false;
      this._summonUnlocked = false;
      this._selectedSummonOption = SummonOption.Ten;
      this.PlayCageSummonAnimation();
    }

    /// <summary>
    /// Runs after the cage animation and queues the summon picked by the last click, using the
    /// tutorial gacha's definition id while the override is set.
    /// </summary>
    protected override void OnCageSummonAnimationFinished()
    {
      base.OnCageSummonAnimationFinished();

      bool isTutorial = false;
      int gachaId = this._definition.def_id;
      if (this.Context.GachaOverrider.GachaOverrided[(int)Gacha.GoldenSummonTutorial])
      {
        GachaDefData data = this.GameContext.DefinitionsModel.GachaDefModel.GetDefinition(DalleMex.Game.Gacha.GoldenSummonTutorial.ToString(), false);
        gachaId = data.def_id;
        isTutorial = true;
      }

      switch (this._selectedSummonOption)
      {
        case SummonOption.Free:
          this.IsInteractable = false;
          // The one-shot heroes-added handler is registered before the command is queued, so the
          // heroes event that the summon produces has a listener.
          this.EventAggregatorGame.RegisterOnce<HeroModel.OnHeroesAddedEvent>(this.OnOneHeroAdded, HandlerPriority.AboveNormal);
          
          this.AddCommand(new FreeGachaSummonCommandInputData() { GachaDefId = gachaId});
          break;
        case SummonOption.One:
          this.IsInteractable = false;
          this.EventAggregatorGame.RegisterOnce<HeroModel.OnHeroesAddedEvent>(this.OnOneHeroAdded, HandlerPriority.AboveNormal);
          this.AddCommand(new GachaSummonCommandInputData() { IsTen = false, GachaDefId = gachaId});
          break;
        case SummonOption.Ten:
          this.IsInteractable = false;
          this.EventAggregatorGame.RegisterOnce<HeroModel.OnHeroesAddedEvent>(this.OnTenHeroAdded, HandlerPriority.AboveNormal);
          this.AddCommand(new GachaSummonCommandInputData() { IsTen = true, GachaDefId = gachaId});
          break;
        default:
          // Reached only if _selectedSummonOption holds a value none of the cases cover.
          throw new System.ArgumentOutOfRangeException();
      }

      // After a tutorial summon, the regular golden gacha's timer is started and the tutorial
      // override is turned off, so later clicks use the regular prices and definition.
      if (isTutorial)
      {
        this.AddCommand(new StartGachaTimerInput(){ GachaDefId = this._definition.def_id });
        PresentationContext.EventAggregator.Trigger(new GachaOverrider.GachaOverrideRequestedEvent()
        {
          GachaId = Gacha.GoldenSummonTutorial,
          Override = false
        });
      }
    }

    /// <summary>
    /// Re-enables interaction and shows the new heroes with a count; _summonUnlocked stays false
    /// until the popup closes.
    /// </summary>
    private void OnTenHeroAdded(HeroModel.OnHeroesAddedEvent evt)
    {
      this.IsInteractable = true;
      this.Context.PopupModel.OpenPopup<NewHeroesBehaviour.OpenProperties>(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties
        {
          SummonType = SummonType.Golden,
          ShowCount = true,
          Heroes = evt.Heroes,
          NewHeroes = evt.NewHeroes
        });
    }

    /// <summary>
    /// Same as OnTenHeroAdded but without the hero count in the popup.
    /// </summary>
    private void OnOneHeroAdded(HeroModel.OnHeroesAddedEvent evt)
    {
      this.IsInteractable = true;
      this.Context.PopupModel.OpenPopup<NewHeroesBehaviour.OpenProperties>(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties
      {
        SummonType = SummonType.Golden,
        ShowCount = false,
        Heroes = evt.Heroes,
        NewHeroes = evt.NewHeroes
      });
    }
  }
}
