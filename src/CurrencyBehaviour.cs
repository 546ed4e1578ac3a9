/*
 * Shows one currency's icon, formatted amount and optional title, and switches between a plus
 * button and a plain background. SetCurrencyData binds the data; after that, amount-change events
 * refresh the text only when their currency id matches the bound one. The plus button appears only
 * when three things agree: the definition's can_buy, a global switch driven by show/hide buy
 * events, and the flag from the last SetCurrencyData call. Clicks either raise CurrencyAddedEvent
 * or open a read-only detail popup for the bound data.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;


public partial class CurrencyBehaviour : DalleMex.Presentation.Behaviour
{
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI Text;
    public Image Icon;
    public GameObject PlusButton;
    public GameObject Background;

    /// <summary>
    /// Set by SetCurrencyData. Id, IsEmpty and the click handlers read it, so they are meant to run
    /// after a slot has been bound.
    /// </summary>
    private CurrencyData _currencyData;
    /// <summary>
    /// Global buy switch. It is set true when the game context is ready and flipped by
    /// ShowCurrencyBuyEvent and HideCurrencyBuyEvent.
    /// </summary>
    private bool _isBuyVisible;
    /// <summary>
    /// Per-call buy flag passed to the last SetCurrencyData.
    /// </summary>
    private bool _isCallerBuyVisible = true;

    public GameCurrency Id
    {
        get { return _currencyData.CurrencyId(); }
    }

    public override void OnGameContextReady()
    {
        base.OnGameContextReady();
        _isBuyVisible = true;
    }

    protected override void RegisterEvents()
    {
        base.RegisterEvents();
        
        // Amount changes arrive on the game aggregator, while the buy switch events come on the
        // presentation aggregator. Each registration here is undone in UnregisterEvents.
        EventAggregatorGame.Register<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChanged);
        EventAggregator.Register<ShowCurrencyBuyEvent>(OnShowCurrencyBuy);
        EventAggregator.Register<HideCurrencyBuyEvent>(OnHideCurrencyBuy);
    }


    protected override void UnregisterEvents()
    {
        base.UnregisterEvents();
            
        EventAggregatorGame.Unregister<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChanged);
        EventAggregator.Unregister<ShowCurrencyBuyEvent>(OnShowCurrencyBuy);
        EventAggregator.Unregister<HideCurrencyBuyEvent>(OnHideCurrencyBuy);
    }
        

    private void OnCurrencyChanged(CurrencyModel.OnCurrencyChangedEvent evt)
    {
        // A slot whose object is inactive ignores updates. Its text is refreshed on the next
        // SetCurrencyData instead.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (IsEmpty())
        {
            return;
        }
        
        if (evt.CurrencyData.CurrencyId() == Id)
        {
            SetAmount(evt.CurrencyData.GetAmount());
        }
    }

    private void SetAmount(long amount)
    {
        Text.text = amount.ToFormattedString();
    }

    public void SetCurrencyData(CurrencyData currencyData, bool isBuyVisible = true)
    {
        _currencyData = currencyData;
        _isCallerBuyVisible = isBuyVisible;
        Icon.sprite = AssetModel.GetSprite(_currencyData.Def.icon);
        SetAmount(_currencyData.GetAmount());
        // All three flags must be true. For example, can_buy true and global switch on, but caller
        // false, hides the button and shows the background.
        bool shouldShowButton = _currencyData.Def.can_buy && _isBuyVisible && isBuyVisible;
        RefreshButtons(shouldShowButton);
        if (TitleText != null)
        {
            TitleText.text = _currencyData.Def.name;
        }
    }

    /// <summary>
    /// PlusButton and Background are always in opposite states. Either one may be unassigned, and
    /// then it is skipped.
    /// </summary>
    private void RefreshButtons(bool state)
    {
        if (PlusButton != null)
        {
            PlusButton.SetActive(state);
        }
        if (Background != null)
        {
            Background.SetActive(!state);
        }
    }
        
    public bool IsEmpty()
    {
        return _currencyData.IsEmpty();
    }

    public void OnAddCurrencyClicked()
    {
        // A click raises CurrencyAddedEvent only if the currency is buyable and the global buy
        // switch is on.
        if (_currencyData.Def.can_buy && _isBuyVisible)
        {
            EventAggregator.Trigger(new CurrencyAddedEvent() { Currency = Id });
        }
    }
        
    public void OnDetailClicked()
    {
        Context.PopupModel.OpenPopup<CurrencyDetailBehaviour.OpenProperties>(Popup.CurrencyDetail, new CurrencyDetailBehaviour.OpenProperties()
        {
            CurrencyData = _currencyData,
            ReadOnly = true
        });
    }


    public struct CurrencyAddedEvent : IEvent
    {
        public GameCurrency Currency;
    }


    private void OnShowCurrencyBuy(ShowCurrencyBuyEvent evt)
    {
        _isBuyVisible = true;
        if (_currencyData.Def != null)
        {
            // Re-applies the stored caller flag, so a slot bound with isBuyVisible false stays
            // without a button when buying is shown again.
            RefreshButtons(_currencyData.Def.can_buy && _isBuyVisible && _isCallerBuyVisible);
        }
    }


    private void OnHideCurrencyBuy(HideCurrencyBuyEvent evt)
    {
        _isBuyVisible = false;
        if (_currencyData.Def != null)
        {
            // With _isBuyVisible just set false, this argument is always false. Every bound slot
            // therefore hides its plus button and shows its background.
            RefreshButtons(_currencyData.Def.can_buy && _isBuyVisible);
        }
    }
}
