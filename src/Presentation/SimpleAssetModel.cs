/*
 * Caches sprites, animators and materials loaded from Resources by path. The Get methods return a
 * cached asset, or start an async request and return null. The Blocking variants load
 * synchronously and cache the result even when it is null. The Request methods answer a cached
 * asset at once with a ready event. Otherwise they start one Resources.LoadAsync per path and, on
 * completion, cache the asset and raise OnSpriteReadyEvent or OnAnimatorReadyEvent on the
 * context's aggregator. Registering with ModelsContainer drives Init and Dispose.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Preloader;
using UnityEngine;

namespace DalleMex.Presentation {
    public class SimpleAssetModel : PixelModel<PresentationContext>, IAssetModel {
        private readonly Dictionary<string, Sprite> _sprites;
        private readonly Dictionary<string, Animator> _animators;
        private readonly Dictionary<string, Material> _materials;
        /// <summary>
        /// Maps each async request to its path for both sprites and animators. Entries are only
        /// removed by Dispose, and ContainsValue scans all of them.
        /// </summary>
        private readonly Dictionary<ResourceRequest, string> _requests;

        public SimpleAssetModel() {
            _sprites = new Dictionary<string, Sprite>();
            _animators = new Dictionary<string, Animator>();
            _materials = new Dictionary<string, Material>();
            _requests = new Dictionary<ResourceRequest, string>();

            Context.ModelsContainer.AddInitializable(this);
            Context.ModelsContainer.AddDisposable(this);
        }
        
        public override void Init()
        {
            base.Init();
            Context.EventAggregator.Register<AnimatorAssetRequestEvent>(OnAnimatorAssetRequestEvent);
        }

        public override void Dispose()
        {
            base.Dispose();
            _sprites.Clear();
            _animators.Clear();
            _materials.Clear();
            _requests.Clear();
            Context.EventAggregator.Unregister<AnimatorAssetRequestEvent>(OnAnimatorAssetRequestEvent);
        }

        private void OnAnimatorAssetRequestEvent(AnimatorAssetRequestEvent evt)
        {
            RequestAnimator(evt.AssetId);
        }
        
        public Sprite GetSprite(string spritePath) {
            if (string.IsNullOrEmpty(spritePath)) {
                return null;
            }

            // A failed async load is cached as null, so that path returns null from here without
            // being requested again.
            if (_sprites.ContainsKey(spritePath)) {
                return _sprites[spritePath];
            }
            
            RequestSprite(spritePath);
            return null;
        }

        public Sprite GetSpriteBlocking(string spritePath)
        {
            // spritePath must not be null, since it is used directly as a dictionary key.
            if (!_sprites.ContainsKey(spritePath))
            {
                _sprites[spritePath] = Resources.Load<Sprite>(spritePath);
            }

            return _sprites[spritePath];
        }

        public void RequestSprite(string spritePath) {
            if (string.IsNullOrEmpty(spritePath)) {
                return;
            }

            if (_sprites.ContainsKey(spritePath)) {
                // For a cached path the ready event is raised synchronously, inside this call.
                OnSpriteReady(spritePath, _sprites[spritePath]);
                return;
            }

            // A path with a request already started returns here, so each path gets only one
            // LoadAsync.
            if (_requests.ContainsValue(spritePath)) {
                return;
            }

            ResourceRequest request = Resources.LoadAsync<Sprite>(spritePath);
            request.completed += OnSpriteLoadCompleted;
            _requests.Add(request, spritePath);
        }

        private void OnSpriteLoadCompleted(AsyncOperation obj) {
            ResourceRequest req = obj as ResourceRequest;
            Sprite sprite = req.asset as Sprite;
            // The completed operation is cast back to its ResourceRequest to find the path it was
            // started for.
            string path = _requests[req];
            if (sprite == null) {
                Log.Warning("Sprite " + path + " load failed");
            }
            
            // The path can already be cached when GetSpriteBlocking loaded it while this request
            // was pending. The cached sprite is then kept, but the event still carries the
            // asynchronously loaded one.
            if (!_sprites.ContainsKey(path)) {
                _sprites.Add(path, sprite);
            } else {
                Log.Warning("Sprite " + path + " already loaded...");
            }

            OnSpriteReady(path, sprite);
        }

        private void OnSpriteReady(string id, Sprite sprite) {
            Context.EventAggregator.Trigger(new OnSpriteReadyEvent() { Id = id, Sprite = sprite});
        }

        /// <summary>
        /// animatorId must not be null; the ContainsKey lookup runs before RequestAnimator's empty
        /// check.
        /// </summary>
        public Animator GetAnimator(string animatorId) {
            if (_animators.ContainsKey(animatorId)) {
                return _animators[animatorId];
            }
            
            RequestAnimator(animatorId);
            return null;
        }
        public Animator GetAnimatorBlocking(string animatorId) {
            if (!_animators.ContainsKey(animatorId)) {
                _animators[animatorId] = Resources.Load<Animator>(animatorId);    
            }

            return _animators[animatorId];
        }

        public void RequestAnimator(string animatorId) {
            if (string.IsNullOrEmpty(animatorId)) {
                return;
            }

            if (_animators.ContainsKey(animatorId)) {
                OnAnimatorReady(animatorId, _animators[animatorId]);
                return;
            }

            if (_requests.ContainsValue(animatorId)) {
                return;
            }

            ResourceRequest request = Resources.LoadAsync<Animator>(animatorId);
            request.completed += OnAnimatorLoadCompleted;
            _requests.Add(request, animatorId);
        }

        private void OnAnimatorLoadCompleted(AsyncOperation obj) {
            ResourceRequest req = obj as ResourceRequest;
            Animator animator = req.asset as Animator;
            string path = _requests[req];
            // Unlike sprites, a null animator is cached without a warning.
            if (!_animators.ContainsKey(path)) {
                _animators.Add(path, animator);
            } else {
                Debug.LogWarning("Animator " + path + " already loaded...");
            }

            OnAnimatorReady(path, animator);
        }

        private void OnAnimatorReady(string id, Animator animator) {
            Context.EventAggregator.Trigger(new OnAnimatorReadyEvent() { Id = id, Animator = animator});
        }

        /// <summary>
        /// Materials have only a blocking path, and a failed load is cached as null.
        /// </summary>
        public Material GetMaterialBlocking(string materialId) {
            if (!_materials.ContainsKey(materialId)) {
                _materials[materialId] = Resources.Load<Material>(materialId);    
            }

            return _materials[materialId];
        }
    }
}
