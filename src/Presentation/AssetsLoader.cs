/*
 * Connects event aggregators to the asset model. New weapon, hero, item and shard events from the
 * game aggregator, and sprite requests from the main aggregator, each become a RequestSprite call
 * on the asset model. When the presentation aggregator reports a sprite ready, its id is re-raised
 * on the main aggregator as AssetsPreloader.SpriteLoadedEvent. Under Bot settings no handler is
 * registered, although the aggregators and asset model are still stored.
 */
using System;
using DalleMex.CatsApplication;
using ApplicationFlow = DalleMex.CatsApplication.ApplicationFlow;
using DalleMex.Common;
using DalleMex.GameSettings;
using DalleMex.Preloader;

namespace DalleMex.Presentation {
    public class AssetsLoader : IDisposable {
        private readonly EventAggregator _gameEventAggregator;
        private readonly EventAggregator _mainEventAggregator;
        private readonly EventAggregator _presentationEventAggregator;
        private readonly IAssetModel _assetModel;

        public AssetsLoader(EventAggregator mainEventAggregator, EventAggregator gameEventAggregator, EventAggregator presentationEventAggregator,
            IAssetModel assetModel, GameSettings.GameSettings gameSettingsGameSettings) {
            _assetModel = assetModel;
            _gameEventAggregator = gameEventAggregator;
            _mainEventAggregator = mainEventAggregator;
            _presentationEventAggregator = presentationEventAggregator;
            // In bot mode the constructor returns before any registration, so none of the handlers
            // below run.
            if (gameSettingsGameSettings.Bot)
            {
                return;
            }

            _gameEventAggregator.Register<Game.WeaponModel.OnNewWeaponEvent>(OnNewWeapon);
            _gameEventAggregator.Register<Game.HeroModel.OnNewHeroEvent>(OnNewHero);
            _gameEventAggregator.Register<Game.ItemModel.OnNewItemEvent>(OnNewItem);
            _gameEventAggregator.Register<Game.ShardModel.OnNewShardEvent>(OnNewShard);
            _mainEventAggregator.Register<ApplicationFlow.SpriteRequestedEvent>(OnSpriteRequest);
            _presentationEventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt) {
            // Only the id is forwarded; the loaded sprite carried by OnSpriteReadyEvent is not
            // passed on.
            _mainEventAggregator.Trigger(new AssetsPreloader.SpriteLoadedEvent() { Id = evt.Id});
        }

        private void OnSpriteRequest(ApplicationFlow.SpriteRequestedEvent evt) {
            _assetModel.RequestSprite(evt.Id);
        }

        private void OnNewShard(Game.ShardModel.OnNewShardEvent evt) {
            // Shards and heroes request their definition's sprite path, while items and weapons
            // request their definition's icon path.
            _assetModel.RequestSprite(evt.ShardData.Definition.sprite);
        }

        private void OnNewItem(Game.ItemModel.OnNewItemEvent evt) {
            _assetModel.RequestSprite(evt.ItemData.Definition.icon);
        }

        private void OnNewHero(Game.HeroModel.OnNewHeroEvent evt) {
            _assetModel.RequestSprite(evt.HeroData.GetDefinition().sprite);
        }

        private void OnNewWeapon(Game.WeaponModel.OnNewWeaponEvent evt) {
            _assetModel.RequestSprite(evt.WeaponData.Definition.icon);
        }

        public void Dispose() {
            _gameEventAggregator?.Unregister<Game.WeaponModel.OnNewWeaponEvent>(OnNewWeapon);
            _gameEventAggregator?.Unregister<Game.HeroModel.OnNewHeroEvent>(OnNewHero);
            _gameEventAggregator?.Unregister<Game.ItemModel.OnNewItemEvent>(OnNewItem);
            _gameEventAggregator?.Unregister<Game.ShardModel.OnNewShardEvent>(OnNewShard);
            _mainEventAggregator?.Unregister<ApplicationFlow.SpriteRequestedEvent>(OnSpriteRequest);
            _presentationEventAggregator?.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
            // Dispose also disposes the asset model passed in, so this object owns that model's
            // lifetime.
            _assetModel?.Dispose();
        }
    }

}
