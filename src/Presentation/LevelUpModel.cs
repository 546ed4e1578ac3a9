/*
 * Shows the level-up reward popup for player level-ups raised on the game context's aggregator,
 * either at once or in a batch. Between StartCache and FlushCache, events are gathered instead of
 * shown. The flush then opens one popup for the highest level seen, with all gathered rewards.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class LevelUpModel : PixelModel<PresentationContext>
    {
        private int _newLevel;
        private bool _cacheEnabled;
        private RewardsDictionary _rewards;

        public LevelUpModel()
        {
            Context.ModelsContainer.AddInitializable(this);
            Context.ModelsContainer.AddDisposable(this);
        }

        public override void Init()
        {
            // Init resets the cache state, so these fields stay unset until the container
            // initializes the model.
            _rewards = new RewardsDictionary();
            _newLevel = 0;
            _cacheEnabled = false;
            Context.GameContext.EventAggregator.Register<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
        }

        public override void Dispose()
        {
            Context.GameContext.EventAggregator.Unregister<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
        }

        private void OnPlayerLevelUp(PlayerModel.OnPlayerLevelUpEvent evt)
        {
            if (_cacheEnabled)
            {
                // Only a higher level replaces the stored one, yet every reward is kept. Example:
                // cached events for levels 5 then 6 give one popup at level 6 with both rewards.
                if (evt.NewLevel > _newLevel)
                {
                    _newLevel = evt.NewLevel;
                }

                _rewards.AddReward(evt.Reward);
            }
            else
            {
                List<Reward> rewards = new List<Reward>();
                rewards.Add(evt.Reward);
                OpenLevelUpPopup(evt.NewLevel, rewards);
            }
        }

        public void StartCache()
        {
            _cacheEnabled = true;
        }

        public void FlushCache()
        {
            _cacheEnabled = false;
            // A zero level means no level-up arrived while caching, so no popup opens; level and
            // rewards are reset after use so the next batch starts empty.
            if (_newLevel != 0)
            {
                OpenLevelUpPopup(_newLevel, _rewards.ToList());
                _newLevel = 0;
                _rewards.Clear();
            }
        }

        private void OpenLevelUpPopup(int newLevel, List<Reward> rewards)
        {
            Context.PopupModel.OpenPopup(Popup.LevelUpReward,
                new LevelUpRewardBehaviour.LevelUpPopupProperties
                {
                    NewLevel = newLevel,
                    Rewards = rewards
                });
        }
    }
}
