/*
 * Popup for summoning from shards. On opening, it stores the shard, fills the description and
 * icon, and Draw sets the amount input to the largest whole number of summons the shard count
 * allows. Shard change events redraw it while it is open and for the same shard. Summoning first
 * checks storage capacity for the shard's type. It then blocks interaction, waits once for the
 * heroes-added event, and queues the summon command. That event closes this popup and opens the
 * new-heroes popup, with interaction restored.
 */
using DalleMex.Common;
using DalleMex.Game;
using System;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ShardSummonBehaviour : PopupBehaviour<ShardSummonBehaviour.OpenProperties>
    {
        /// <summary>
        /// Set in OnActivateStarted. Draw and OnSummonClicked read it, so they need the popup to
        /// have been opened with ShardData.
        /// </summary>
        private IShardDataReadOnly _shardData;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;
        public ShardIcon ShardIcon;
        public InputFieldElement AmountInputField;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.ShardSummon;
        }

        #region EVENTS

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<ShardModel.OnShardChangedEvent>(OnShardChanged);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<ShardModel.OnShardChangedEvent>(OnShardChanged);

            // Drops a pending one-shot OnHeroesAdded handler if the popup deactivates before the
            // summon result arrives.
            EventAggregatorGame.Unregister<HeroModel.OnHeroesAddedEvent>(OnHeroesAdded);
        }


        private void OnShardChanged(ShardModel.OnShardChangedEvent evt)
        {
            if (!IsActive)
                return;

            // Only a change to the shard shown here triggers a redraw. Other shards' updates are
            // ignored.
            if (evt.shardData.Equals(_shardData))
                Draw();
        }

        #endregion


        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            _shardData = properties.ShardData;

            TitleText.text = "Shard name";
            DescriptionText.text = _shardData.Description;

            ShardIcon.SetShardData(_shardData, PopupId);

            Draw();
        }


        /// <summary>
        /// The maximum is floor(owned / SummonAmount). Example: owning 25 with SummonAmount 10
        /// gives 2.5, floored to 2; owning 9 gives 0. The input's value is also reset to that
        /// maximum.
        /// </summary>
        private void Draw()
        {
            ShardIcon.RefreshAmount();

            // maž koliko maksimalno moguće množinu
            int multiplicty = (int)System.Math.Floor((double)_shardData.GetAmount() / _shardData.SummonAmount);

            AmountInputField.SetMaxValue(multiplicty);
            AmountInputField.SetLongValue(multiplicty);
        }


        public void OnSummonClicked()
        {
            // uzmi koliko množina summon sa mora uraditi
            int times = (int)AmountInputField.GetLongValue();

            // validacija prije pozivanja servisa
            bool possibleStorage = false;

            // Only Hero and Weapon shards query a storage capacity. Any other ShardType leaves
            // possibleStorage false and shows the insufficient-storage popup.
            switch (_shardData.ShardType)
            {
                case ShardType.Hero:
                    possibleStorage = GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(times);
                    break;
                case ShardType.Weapon:
                    possibleStorage = GameContext.WeaponModelReadOnly.IsEnoughStorageCapacity(times);
                    break;
            }

            if(possibleStorage)
            {
                IsInteractable = false;
                // The handler is registered before the command is queued, so it is in place
                // whatever the moment the result event fires. It stays non-interactable until that
                // handler runs.
                EventAggregatorGame.RegisterOnce<HeroModel.OnHeroesAddedEvent>(OnHeroesAdded, HandlerPriority.NORMAL);
                AddCommand(new SummonFromShardCommandInputData { ShardDefId = _shardData.def_id, Amount = times }, false);
            }
            else
            {
                Context.PopupModel.OpenPopup(Popup.InfoPopup, new InfoPopupBehaviour.OpenProperties() { Title = "Insufficient storage capacity", Message = "Buy more storage in Training Camp." });
            }
        }

        /// <summary>
        /// Runs once per summon. It closes this popup and forwards both the full and the new hero
        /// lists to the new-heroes popup.
        /// </summary>
        private void OnHeroesAdded(HeroModel.OnHeroesAddedEvent evt)
        {
            DeactivateView(true);
            IsInteractable = true;
            Context.PopupModel.OpenPopup(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties() { SummonType = SummonType.Shard, ShowCount = true, Heroes = evt.Heroes, NewHeroes = evt.NewHeroes });
        }


        #region OPEN PROPERTIES

        public class OpenProperties : PopupProperties
        {
            public IShardDataReadOnly ShardData;
        }

        #endregion
    }
}
