/*
 * Turns clicks on currency, shard, item, hero and weapon icons into read-only detail popups for
 * the clicked entry. Every click event goes through EventAggregator, and a handler acts only when
 * PopupId is not None and matches the icon's ParentPopup. Each handler wraps the clicked data in a
 * Reward and passes it to ShowTooltip. ShowTooltip builds fresh data from that reward through the
 * matching model and opens the detail popup with ReadOnly set.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;

public class Tooltips : DalleMex.Presentation.Behaviour
{
    /// <summary>
    /// Popup.None turns off every click handler here; any other value limits the handlers to icons
    /// whose ParentPopup is this popup.
    /// </summary>
    public Popup PopupId;

    protected override void RegisterEvents()
    {
        base.RegisterEvents();

        EventAggregator.Register<CurrencyIcon.OnClickedEvent>(this.OnCurrencyIconClicked);
        EventAggregator.Register<ShardIcon.OnClickedEvent>(this.OnShardIconClicked);
        EventAggregator.Register<ItemIcon.OnClickedEvent>(this.OnItemIconClicked);
        EventAggregator.Register<HeroIcon.OnClickedEvent>(this.OnHeroIconClicked);
        EventAggregator.Register<WeaponIcon.OnClickedEvent>(this.OnWeaponIconClicked);
    }

    protected override void UnregisterEvents()
    {
        base.UnregisterEvents();

        EventAggregator.Unregister<CurrencyIcon.OnClickedEvent>(this.OnCurrencyIconClicked);
        EventAggregator.Unregister<ShardIcon.OnClickedEvent>(this.OnShardIconClicked);
        EventAggregator.Unregister<ItemIcon.OnClickedEvent>(this.OnItemIconClicked);
        EventAggregator.Unregister<HeroIcon.OnClickedEvent>(this.OnHeroIconClicked);
        EventAggregator.Unregister<WeaponIcon.OnClickedEvent>(this.OnWeaponIconClicked);
    }

    private void OnCurrencyIconClicked(CurrencyIcon.OnClickedEvent evt)
    {
        // Icons in other popups are ignored, so each Tooltips instance reacts only to its own
        // popup.
        if (this.PopupId != Popup.None && evt.CurrencyIcon.ParentPopup == this.PopupId)
        {
            this.ShowTooltip(new Reward()
            {
                Type = RewardType.Currencies.ToString(), TypeId = evt.CurrencyData.def_id,
                Amount = evt.CurrencyData.GetAmount()
            });
        }
    }

    private void OnShardIconClicked(ShardIcon.OnClickedEvent evt)
    {
        if (this.PopupId != Popup.None && evt.ShardIcon.ParentPopup == this.PopupId)
        {
            this.ShowTooltip(new Reward()
            {
                Type = RewardType.Shards.ToString(), TypeId = evt.ShardData.def_id,
                Amount = evt.ShardData.GetAmount()
            });
        }
    }

    private void OnItemIconClicked(ItemIcon.OnClickedEvent evt)
    {
        if (this.PopupId != Popup.None && evt.ItemIcon.ParentPopup == this.PopupId)
        {
            this.ShowTooltip(new Reward()
            {
                Type = RewardType.Items.ToString(), TypeId = evt.ItemData.def_id,
                Amount = evt.ItemData.GetAmount()
            });
        }
    }

    private void OnWeaponIconClicked(WeaponIcon.OnClickedEvent evt)
    {
        if (this.PopupId != Popup.None && evt.WeaponIcon.ParentPopup == this.PopupId)
        {
            // Weapons and heroes always use amount 1, since the event data is not asked for an
            // amount.
            this.ShowTooltip(new Reward()
            {
                Type = RewardType.Weapons.ToString(), TypeId = evt.WeaponData.def_id,
                Amount = 1
            });
        }
    }
    
    private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt)
    {
        if (this.PopupId != Popup.None && evt.HeroIcon.ParentPopup == this.PopupId)
        {
            this.ShowTooltip(new Reward()
            {
                Type = RewardType.Heroes.ToString(), TypeId = evt.HeroData.def_id,
                Amount = 1
            });
        }
    }

    /// <summary>
    /// Dispatches on Reward.RewardType; a type outside these five cases opens nothing. The default
    /// overrideCameraDepth of 0 lets the detail popup keep its own depth; WeaponDetailBehaviour
    /// treats 0 or less this way.
    /// </summary>
    public void ShowTooltip(Reward Reward, int overrideCameraDepth = 0)
    {
        switch (Reward.RewardType)
        {
            case RewardType.Currencies:
                // The detail popup receives newly created data built from the id and amount, not
                // the clicked icon's own data object.
                CurrencyData currencyData = this.GameContext.CurrencyModelReadOnly.CreateNewCurrencyData(Reward.GetId(), Reward.GetAmount());
                this.Context.PopupModel.OpenPopup<CurrencyDetailBehaviour.OpenProperties>(Popup.CurrencyDetail,
                    new CurrencyDetailBehaviour.OpenProperties()
                    {
                        CurrencyData = currencyData, 
                        ReadOnly = true,
                        OverrideCameraDepth = overrideCameraDepth,
                    }
                );
                break;
            case RewardType.Shards:
                IShardDataReadOnly shardData = this.GameContext.ShardModelReadOnly.CreateNewShardData(Reward.GetId(), Reward.GetAmount());
                this.Context.PopupModel.OpenPopup<ShardDetailBehaviour.OpenProperties>(Popup.ShardDetail,
                    new ShardDetailBehaviour.OpenProperties()
                    {
                        ShardData = shardData, 
                        ReadOnly = true,
                        OverrideCameraDepth = overrideCameraDepth,
                    }
                );
                break;
            case RewardType.Items:
                IItemDataReadOnly itemData = this.GameContext.ItemModelReadOnly.CreateNewItemData(Reward.GetId(), Reward.GetAmount());
                this.Context.PopupModel.OpenPopup<ItemDetailBehaviour.OpenProperties>(Popup.ItemDetail,
                    new ItemDetailBehaviour.OpenProperties()
                    {
                        ItemData = itemData, 
                        ReadOnly = true,
                        OverrideCameraDepth = overrideCameraDepth,
                    }
                );
                break;
            case RewardType.Weapons:
                // The reward amount is not used here; 1 is always passed as the second argument.
                IWeaponDataReadOnly weaponData = this.GameContext.WeaponModelReadOnly.CreateNewWeaponData(Reward.GetId(), 1);
                this.Context.PopupModel.OpenPopup<WeaponDetailBehaviour.OpenProperties>(Popup.WeaponDetail,
                    new WeaponDetailBehaviour.OpenProperties()
                    {
                        State = WeaponDetailBehaviour.State.FromShard,
                        WeaponData = weaponData,
                        ReadOnly = true,
                        OverrideCameraDepth = overrideCameraDepth,
                    }
                );
                break;
            case RewardType.Heroes:
                IHeroDataReadOnly heroData = this.GameContext.HeroModelReadOnly.CreateNewHeroData(Reward.GetId(), 1);
                this.Context.PopupModel.OpenPopup<HeroDetailBehaviour.OpenProperties>(Popup.HeroDetail,
                    new HeroDetailBehaviour.OpenProperties()
                    {
                        State = HeroDetailBehaviour.State.FromShard,
                        HeroData = heroData,
                        SortedHeroes = null,
                        ReadOnly = true,
                        OverrideCameraDepth = overrideCameraDepth,
                    }
                );
                break;
        }
    }
}
