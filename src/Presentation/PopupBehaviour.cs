/*
 * Base for popup views whose open data is of type T. Open and close requests arrive as events
 * filtered by PopupId. Opening shows the view's cached canvases, raycasters and cameras and runs
 * the hooks and open events. After the open animation, or at once without an animator, the view
 * becomes interactable and is marked active in PopupModel. Closing fires the close events, reverts
 * the currencies panel and, after the close animation, hides the view and clears the active flag.
 * _closeRequest ties each delayed close to the latest request, so a reopen during the close
 * animation cancels the pending hide.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  public class PopupBehaviour<T> : Behaviour, IPopupBehaviour where T : PopupProperties
  {
    public const float CLOSE_ANIMATION_DURATION = 0.5f;
    public const float OPEN_ANIMATION_DURATION = 0.5f;

    protected PopupModel PopupModel => PresentationContext.PopupModel;
    public PopupState PopupState { get; private set; }
    protected Popup PopupId;

    protected List<GraphicRaycaster> GraphicRaycasters;
    protected List<Canvas> Canvases;
    protected List<Camera> Cameras;

    private bool _visibleCurrencies;

    /// <summary>
    /// Bumped by every open and every animated close; a delayed close completes only if nothing has
    /// bumped it since.
    /// </summary>
    private int _closeRequest;

    public override bool IsInteractable
    {
      get => base.IsInteractable;
      protected set
      {
        // Setting the flag also updates the CanvasGroup, so input on the whole popup follows it.
        base.IsInteractable = value;
        HandleInteractivity(value);
      }
    }

    private Animator _animator;

    protected T _openProperties;

    protected CanvasGroup CanvasGroup;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      // Cached including inactive children, so SetViewActive can toggle them without deactivating
      // the GameObject.
      GraphicRaycasters = new List<GraphicRaycaster>(GetComponentsInChildren<GraphicRaycaster>(true));
      Canvases = new List<Canvas>(GetComponentsInChildren<Canvas>(true));
      Cameras = new List<Camera>(GetComponentsInChildren<Camera>(true));
      // Forced true so that DeactivateCompleted, which only acts on an active view, hides the view
      // on startup, sets Unactive and fires the close-completed event.
      IsActive = true;

      _animator = GetComponent<Animator>();
      DeactivateCompleted();
    }

    public override void AfterGameContextReady()
    {
      base.AfterGameContextReady();
      // Popups left at None are not registered, so PopupModel has no view for them in its lookup.
      if (PopupId == Popup.None)
      {
        return;
      }

      PopupModel.RegisterPopup(PopupId, this);
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      EventAggregator.Register<OnPopupOpenRequestedEvent>(OnPopupOpenRequested);
      EventAggregator.Register<OnPopupCloseRequestedEvent>(OnPopupCloseRequested);
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      EventAggregator.Unregister<OnPopupOpenRequestedEvent>(OnPopupOpenRequested);
      EventAggregator.Unregister<OnPopupCloseRequestedEvent>(OnPopupCloseRequested);
    }

    public virtual void OpenWithUnknownProperties(UnknownPopupProperties properties)
    {
    }

    /// <summary>
    /// A repeat open while active and not closing only re-runs OnActivateStarted with the new
    /// properties; state, animation and events are not repeated.
    /// </summary>
    protected void ActivateView(T properties)
    {
      _openProperties = properties;
      // A fresh open happens when the view is hidden or still closing, and the bump below voids a
      // pending close. For example, a close captures 3, a reopen raises the counter to 4 before
      // the 0.5 s elapse, and the callback sees 3 != 4 and skips the hide.
      if (!IsActive || PopupState == PopupState.Closing)
      {
        _closeRequest++;
        // Input stays off until ActivateCompleted, so OnCloseButtonClicked ignores clicks during
        // the open animation.
        IsInteractable = false;
        SetViewActive(true);
        PopupState = PopupState.Opening;
        OnActivateStarted(properties);
        EventAggregator.Trigger(new OnPopupOpenStartedEvent()
        {
          PopupId = PopupId
        });
        if (_animator != null && _animator.isActiveAndEnabled)
        {
          _animator.SetTrigger("open");
          DelayedCall.To(ActivateCompleted, OPEN_ANIMATION_DURATION);
        }
        else
        {
          ActivateCompleted();
        }
      }
      else
      {
        OnActivateStarted(properties);
      }
    }

    private void ActivateCompleted()
    {
      IsInteractable = true;
      PopupState = PopupState.Active;
      // The popup is marked active in PopupModel only here, so IsSomePopupActive stays false
      // during the open animation of a lone popup.
      PopupModel.SetPopupActive(PopupId, true);
      OnActivateCompleted();
      EventAggregator.Trigger(new OnPopupOpenCompletedEvent()
      {
        PopupId = PopupId
      });
    }

    protected virtual void DeactivateView(bool withAnimation = true)
    {
      DeactivateViewStarted();
      // Without animation, or without an enabled animator, the view is hidden at once.
      if (withAnimation && _animator != null && _animator.isActiveAndEnabled)
      {
        _animator.SetTrigger("close");
        // Captured per call, so when two closes overlap, only the later one's callback hides the
        // view.
        int closeRequest = ++_closeRequest;
        DelayedCall.To(() =>
        {
          if (closeRequest == _closeRequest)
          {
            DeactivateCompleted();
          }
        }, CLOSE_ANIMATION_DURATION);
      }
      else
      {
        DeactivateCompleted();
      }
    }

    private void DeactivateViewStarted()
    {
      EventAggregator.Trigger(new OnPopupCloseStartedEvent()
      {
        PopupId = PopupId
      });
      // Interaction is disabled after 0.1 s rather than at once, regardless of animation, unless
      // the popup has opened again by then.
      DelayedCall.To(DisableInteractable, .1f);
      PopupState = PopupState.Closing;
      // Raises the revert event with this popup as the Behaviour, the same value it passes when
      // opening the currencies panel.
      RevertCurrencies(this);
      OnDeactivateStarted();
    }

    private void DeactivateCompleted()
    {
      // The IsActive guard makes a repeated completion a no-op, so the close hook and event fire
      // once per open.
      if (IsActive)
      {
        PopupState = PopupState.Unactive;
        SetViewActive(false);
        PopupModel.SetPopupActive(PopupId, false);
        OnDeactivateCompleted();
        EventAggregator.Trigger(new OnPopupCloseCompletedEvent()
        {
          PopupId = PopupId
        });
      }
    }

    protected virtual void OnActivateStarted(T properties)
    {
    }

    protected virtual void OnActivateCompleted()
    {
    }

    protected virtual void OnDeactivateStarted()
    {
    }

    protected virtual void OnDeactivateCompleted()
    {
    }

    private void DisableInteractable()
    {
      if (PopupState != PopupState.Active)
      {
        IsInteractable = false;
      }
    }

    private void OnPopupCloseRequested(OnPopupCloseRequestedEvent evt)
    {
      // IsActive stays true while Closing, so a close request during the close animation starts
      // the close again.
      if (evt.PopupId != PopupId || !IsActive)
      {
        return;
      }

      DeactivateView();
    }

    private void OnPopupOpenRequested(OnPopupOpenRequestedEvent evt)
    {
      if (evt.PopupId != PopupId)
      {
        return;
      }

      ActivateView(evt.Properties);
    }

    /// <summary>
    /// Nested in the generic class, so each T gives a distinct event type;
    /// PopupModel.OpenPopup&lt;T&gt; raises the one for its own T.
    /// </summary>
    public struct OnPopupOpenRequestedEvent : IEvent
    {
      public Popup PopupId;
      public T Properties;
    }

    protected virtual void SetViewActive(bool active)
    {
      IsActive = active;

      foreach (var canvas in Canvases)
      {
        canvas.enabled = active;
      }

      foreach (var graphicRaycaster in GraphicRaycasters)
      {
        graphicRaycaster.enabled = active;
      }

      foreach (var camera in Cameras)
      {
        camera.enabled = active;
      }
    }

    protected void ShowNoCurrencies()
    {
      // An empty list still opens the currencies panel, with no currencies in it.
      ShowCurrenciesFromRewards(new List<Reward>());
    }

    protected void ShowCurrenciesFromRewards(List<Reward> rewardList,
      TextAnchor childAlignment = TextAnchor.UpperCenter)
    {
      List<GameCurrency> currencies = new List<GameCurrency>();
      foreach (var reward in rewardList)
      {
        // Only currency rewards count, with TypeId cast straight to GameCurrency; unlike
        // ShowCurrencies, Width and PositionX are not set here.
        if (reward.RewardType == RewardType.Currencies)
        {
          currencies.Add((GameCurrency) reward.TypeId);
        }
      }

      Context.PanelModel.OpenPanel<CurrenciesPanel.CurrenciesPanelProperties>(Panel.CurrenciesUI,
        new CurrenciesPanel.CurrenciesPanelProperties()
        {
          Currencies = currencies, Behaviour = this, ChildAlignment = childAlignment
        });
    }

    protected void ShowCurrenciesFromPrice(List<Price> priceList,
      TextAnchor childAlignment = TextAnchor.UpperCenter, int width = 0)
    {
      List<GameCurrency> currencies = new List<GameCurrency>();
      foreach (var price in priceList)
      {
        if (price.Type == PriceType.Currencies)
        {
          currencies.Add((GameCurrency) price.Id);
        }
      }

      ShowCurrencies(currencies, childAlignment, width);
    }

    protected void ShowCurrencies(List<GameCurrency> currencies, TextAnchor childAlignment = TextAnchor.UpperCenter,
      int width = 0, int positionX = 0)
    {
      Context.PanelModel.OpenPanel<CurrenciesPanel.CurrenciesPanelProperties>(Panel.CurrenciesUI,
        new CurrenciesPanel.CurrenciesPanelProperties()
        {
          Currencies = currencies, Behaviour = this, ChildAlignment = childAlignment, Width = width,
          PositionX = positionX
        });
    }

    protected void ShowCurrenciesFromPrice(Price price)
    {
      List<Price> priceList = new List<Price>();
      priceList.Add(price);
      ShowCurrenciesFromPrice(priceList);
    }

    private void RevertCurrencies(Behaviour behaviour)
    {
      EventAggregator.Trigger(new CurrenciesPanel.OnRevertCurrenciesEvent()
      {
        Behaviour = behaviour
      });
    }

    public virtual void OnCloseButtonClicked()
    {
      // Ignored while input is off: during opening, and from 0.1 s into a close.
      if (IsInteractable)
      {
        DeactivateView();
      }
    }

    protected void HandleInteractivity(bool value)
    {
      if (CanvasGroup == null)
      {
        CanvasGroup = gameObject.AddComponent<CanvasGroup>();
      }

      CanvasGroup.interactable = value;
    }
  }
}
