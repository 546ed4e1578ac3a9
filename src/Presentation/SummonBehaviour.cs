/*
 * Hosts the basic, golden and friendship summon cages and routes work to them by SummonType.
 * Ten-summon and unlock events from the summary screen are forwarded to the matching cage only
 * while this view is active. Activation shows the hero stone, gold and golden key balances and
 * activates every cage, and deactivation deactivates them. Three buttons open a tooltip with the
 * drop chances of each gacha.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
  public class SummonBehaviour : LoopBehaviour<PopupProperties>
  {
    public CageBehaviour BasicSummon;
    public CageBehaviour GoldenSummon;
    public CageBehaviour FriendshipSummon;

    /// <summary>
    /// Built in OnGameContextReady; until then it is null, which OnDeactivateStarted guards
    /// against.
    /// </summary>
    private Dictionary<SummonType, CageBehaviour> _summonBehaviour;

    public override void OnGameContextReady()
    {
      base.OnGameContextReady();

      // Tags this view with the Summon core loop.
      this.CoreLoop = global::CoreLoop.Summon;

      this._summonBehaviour = new Dictionary<SummonType, CageBehaviour>
      {
        {SummonType.Basic, this.BasicSummon },
        {SummonType.Golden, this.GoldenSummon},
        {SummonType.Friendship, this.FriendshipSummon},
      };
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      this.EventAggregator.Register<SummaryBehaviour.OnTenSummonClickedEvent>(this.OnTenSummonClickedHandler, HandlerPriority.AboveNormal);
      this.EventAggregator.Register<SummaryBehaviour.UnlockSummonEvent>(this.OnUnlockSummonHandler, HandlerPriority.AboveNormal);
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      this.EventAggregator.Unregister<SummaryBehaviour.OnTenSummonClickedEvent>(this.OnTenSummonClickedHandler);
      this.EventAggregator.Unregister<SummaryBehaviour.UnlockSummonEvent>(this.OnUnlockSummonHandler);
    }

    /// <summary>
    /// A SummonType missing from the dictionary makes the indexer throw KeyNotFoundException.
    /// </summary>
    private void OnTenSummonClickedHandler(SummaryBehaviour.OnTenSummonClickedEvent evt)
    {
      if (this.IsActive)
      {
        this._summonBehaviour[evt.SummonType].OnTenSummonClicked();
      }
    }

    private void OnUnlockSummonHandler(SummaryBehaviour.UnlockSummonEvent evt)
    {
      if (this.IsActive)
      {
        this._summonBehaviour[evt.SummonType].UnlockSummon();
      }
    }

    protected override void OnActivateStarted(PopupProperties properties)
    {
      base.OnActivateStarted(properties);

      // The prices only name which currencies the currency bar shows; no amounts are set.
      var prices = new List<Price>()
      {
        new Price() { Id = (int)GameCurrency.HeroStone, Type = PriceType.Currencies },
        new Price() { Id = (int)GameCurrency.Gold, Type = PriceType.Currencies },
        new Price() { Id = (int)GameCurrency.GoldenKey, Type = PriceType.Currencies },
      };

      this.ShowCurrenciesFromPrice(prices, TextAnchor.UpperCenter, 1780);

      // Each cage's OnActivateView runs here, which registers the golden cage as tickable and
      // unlocks its summon.
      foreach (KeyValuePair<SummonType, CageBehaviour> keyValue in this._summonBehaviour)
      {
        keyValue.Value.OnActivateView();
      }
    }

    protected override void OnDeactivateStarted()
    {
      base.OnDeactivateStarted();
      // Deactivation can come before OnGameContextReady has built the dictionary, so a null
      // dictionary is skipped.
      if (this._summonBehaviour != null)
      {
        foreach (KeyValuePair<SummonType, CageBehaviour> keyValue in this._summonBehaviour)
        {
          keyValue.Value.OnDeactivateView();
        }
      }
    }

    public void OnShowBasicChancesClicked()
    {
      // Chances are looked up by the gacha enum's name as a definition key.
      List<GachaChanceDefData> chances = this.GameContext.DefinitionsModel.GachaChancesDefModel.GetDefinitions(Gacha.BasicSummon.ToString());

      this.Context.PopupModel.OpenPopup<SummonTooltipBehaviour.OpenProperties>(Popup.SummonTooltip, new SummonTooltipBehaviour.OpenProperties()
      {
        Title = "Basic cage",
        Chances = chances
      });
    }

    public void OnShowGoldenChancesClicked()
    {
      List<GachaChanceDefData> chances = this.GameContext.DefinitionsModel.GachaChancesDefModel.GetDefinitions(Gacha.GoldenSummon.ToString());

      this.Context.PopupModel.OpenPopup<SummonTooltipBehaviour.OpenProperties>(Popup.SummonTooltip, new SummonTooltipBehaviour.OpenProperties()
      {
        Title = "Golden cage",
        Chances = chances
      });
    }

    public void OnShowFriendChancesClicked()
    {
      // The friendship cage's tooltip reads the FriendSummon gacha's chances.
      List<GachaChanceDefData> chances = this.GameContext.DefinitionsModel.GachaChancesDefModel.GetDefinitions(Gacha.FriendSummon.ToString());

      this.Context.PopupModel.OpenPopup<SummonTooltipBehaviour.OpenProperties>(Popup.SummonTooltip, new SummonTooltipBehaviour.OpenProperties()
      {
        Title = "Friendly cage",
        Chances = chances
      });
    }
  }
}
