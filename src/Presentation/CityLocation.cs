/*
 * Shows one city building as a button for a core loop, locked or unlocked by the loop definition's
 * required player level. OnGameContextReady loads the definition, labels the button, caches each
 * sprite's original material and then runs RefreshLock, which runs again on every player level-up
 * event. Lock and Unlock re-apply the stored notification and new-item flags, so those icons stay
 * hidden while locked and come back on unlock. Grayscale swaps every child sprite to a shared
 * grayscale material or back to the cached originals.
 */
using Anima2D;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using static DalleMex.Game.PlayerModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class CityLocation : TextButtonElement
    {
        /// <summary>
        /// Fired by OnClicked with this location's CoreLoop value.
        /// </summary>
        public readonly Signal<CoreLoop> SignalClicked = new Signal<CoreLoop>();

        public CoreLoop CoreLoop;
        public Loop DefId;
        public Image NotificationIcon;
        public Image NewIcon;

        public RectTransform CanvasRect;
        public Camera CityCamera;

        /// <summary>
        /// Filled in OnGameContextReady; RefreshLock reads it, so RefreshLock must not run before
        /// that.
        /// </summary>
        private LoopDefData _definition;
        /// <summary>
        /// The requested states, kept even while locked so Unlock can show the icons again.
        /// </summary>
        private bool _notification;
        private bool _newFlag;
        private SpriteRenderer[] _spriteRenderers;
        private SpriteMeshInstance[] _spriteMeshInstances;
        private Animator _cityAnimator;

        /// <summary>
        /// Original shared materials, stored at the same index as their renderer so Grayscale can
        /// restore each one.
        /// </summary>
        private Material[] _spriteRendererMaterials;
        private Material[] _spriteMeshMaterials;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            _definition = GameContext.DefinitionsModel.LoopsDefModel.GetDefinition((int) DefId, false, true);

            Text.text = _definition.name;

            _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
            _spriteMeshInstances = GetComponentsInChildren<SpriteMeshInstance>(true);

            // The materials are cached once here, before any grayscale swap, so the stored values
            // are the real originals.
            _spriteMeshMaterials = new Material[_spriteMeshInstances.Length];
            for (var i = 0; i < _spriteMeshInstances.Length; i++)
            {
                _spriteMeshMaterials[i] = _spriteMeshInstances[i].sharedMaterial;
            }

            _spriteRendererMaterials = new Material[_spriteRenderers.Length];
            for (var i = 0; i < _spriteRenderers.Length; i++)
            {
                _spriteRendererMaterials[i] = _spriteRenderers[i].sharedMaterial;
            }

            _cityAnimator = GetComponent<Animator>();

            RefreshLock();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<OnPlayerLevelUpEvent>(OnPlayerLevelUp, HandlerPriority.DEFAULT);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<OnPlayerLevelUpEvent>(OnPlayerLevelUp);
        }

        private void OnPlayerLevelUp(OnPlayerLevelUpEvent evt)
        {
            RefreshLock();
        }

        /// <summary>
        /// Already locked returns at once, so repeated level-up events don't lock it again.
        /// </summary>
        public override void Lock(string reason, bool isLockIconVisible = true, string text = null)
        {
            if (_isLocked)
            {
                return;
            }

            // The isLockIconVisible argument passed in is not forwarded; the base always gets
            // false here.
            base.Lock(reason, false);

            // The button lock is pointed at the city's own camera and canvas when they are set,
            // otherwise it keeps what the base gave it.
            if (CityCamera != null)
            {
                _buttonLock.Camera = CityCamera;
            }

            if (CanvasRect != null)
            {
                _buttonLock.CanvasRect = CanvasRect;
            }

            // Re-applying the stored flags hides both icons now that the location is locked.
            SetNotification(_notification);
            SetNewIcon(_newFlag);
        }

        public override void Unlock()
        {
            // Already unlocked returns at once, so the base Unlock runs only on a real change.
            if (!_isLocked)
            {
                return;
            }

            base.Unlock();
            SetNotification(_notification);
            SetNewIcon(_newFlag);
        }

        /// <summary>
        /// A required level of -1 marks a loop that is not available yet. Otherwise, for example
        /// with a required level of 5 and a player at level 3, it locks with the text "&lt;name&gt;
        /// Unlocks at level 5"; from level 5 up it unlocks.
        /// </summary>
        private void RefreshLock()
        {
            if (_definition.req_player_level == -1)
            {
                Lock("Coming soon!");
            }
            else if (GameContext.PlayerModelReadOnly.GetLevel() < _definition.req_player_level)
            {
                Lock($"{_definition.name} Unlocks at level {_definition.req_player_level}");
            }
            else
            {
                Unlock();
            }
        }

        public void OnClicked()
        {
            SignalClicked.Dispatch(CoreLoop);

            if (_cityAnimator != null)
            {
                // The "click" trigger is only fired when the object has an Animator.
                _cityAnimator.SetTrigger("click");
            }
        }

        public void SetNotification(bool active)
        {
            _notification = active;

            if (!_isLocked)
            {
                NotificationIcon.gameObject.SetActive(active);
            }
            else
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }

        public void SetNewIcon(bool active)
        {
            _newFlag = active;

            if (!_isLocked)
            {
                NewIcon.gameObject.SetActive(active);
            }
            else
            {
                NewIcon.gameObject.SetActive(false);
            }
        }

        protected override void Grayscale(bool on)
        {
            base.Grayscale(on);

            // Sprite renderers get the material through .material while mesh instances use
            // sharedMaterial; both restore from the cached arrays, which OnGameContextReady must
            // have filled.
            var grayScaleMaterial = AssetModel.GetMaterialBlocking("GrayscaleSprite");

            for (var i = 0; i < _spriteRenderers.Length; i++)
            {
                var spriteRenderer = _spriteRenderers[i];
                spriteRenderer.material = on ? grayScaleMaterial : _spriteRendererMaterials[i];
            }

            for (var i = 0; i < _spriteMeshInstances.Length; i++)
            {
                var spriteMeshInstance = _spriteMeshInstances[i];
                spriteMeshInstance.sharedMaterial = on ? grayScaleMaterial : _spriteMeshMaterials[i];
            }
        }
    }
}
