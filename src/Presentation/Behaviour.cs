/*
 * Base class for presentation components that puts off their setup until the game context is
 * ready. On Awake, a component runs OnGameContextReady and then AfterGameContextReady at once when
 * there is no presentation context or it already reports the game context ready; otherwise it
 * registers itself with the presentation context through AddBehaviour. OnGameContextReady marks
 * the component interactable and then calls the subclass hooks for event registration and
 * localization. OnDestroy undoes the registration only while both event aggregators exist. The
 * protected shortcut properties all reach models and aggregators through Context.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;
using UnityEngine;

namespace DalleMex.Presentation {
    public class Behaviour : PixelUnityBehavior<PresentationContext> {

        #region Protected properties

        /// <summary>
        /// Each shortcut reads through Context on every access, so it reflects the current context
        /// rather than a value captured at Awake.
        /// </summary>
        protected MultiplayerContext MultiplayerContext => Context.MultiplayerContext;
        protected IGameContext GameContext => Context.GameContext;
        protected DefinitionsModel DefinitionsModel => Context.GameContext.DefinitionsModel;
        protected IAssetModel AssetModel => Context.AssetModel;
        protected PresentationContext PresentationContext => Context;
        protected EventAggregator EventAggregator => PresentationContext.EventAggregator;
        protected EventAggregator EventAggregatorGame => GameContext.EventAggregator;
        protected EventAggregator EventAggregatorMultiplayer => Context.MultiplayerContext.EventAggregator;

        #endregion

        #region Public properties

        public bool IsActive { get; protected set; }

        protected Camera CanvasCamera;

        bool _interactable;

        public virtual bool IsInteractable {
            get => _interactable;
            protected set => _interactable = value;
        }

        #endregion

        #region Unity lifecycle

        /// <summary>
        /// Both immediate branches call the two hooks in the same order, so overrides of
        /// AfterGameContextReady can rely on state set in OnGameContextReady.
        /// </summary>
        void Awake() {
            if (PresentationContext == null) {
                OnGameContextReady();
                AfterGameContextReady();
            } else if (PresentationContext.IsGameContextReady) {
                OnGameContextReady();
                AfterGameContextReady();
            } else {
                PresentationContext.AddBehaviour(this);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// When everything is ready to communicate with the game and has been initialized
        /// </summary>
        public virtual void OnGameContextReady() {
            // IsInteractable is set before RegisterEvents, so handlers registered by subclasses
            // already see the component as interactable.
            IsInteractable = true;
            RegisterEvents();
            Localize();
        }

        /// <summary>
        /// When everything is loaded from game context, e.g. questline has been initialized
        /// </summary>
        public virtual void AfterGameContextReady() { }

        protected virtual void OnDestroy() {
            // Unregistering happens only when the presentation and game aggregators are both
            // present, so teardown after either is gone skips it instead of dereferencing null.
            if (PresentationContext != null && PresentationContext.EventAggregator != null && GameContext != null &&
                GameContext.EventAggregator != null) {
                UnregisterEvents();
            }
        }

        #endregion

        #region Protected methods

        protected virtual void RegisterEvents() { }

        protected virtual void UnregisterEvents() { }

        protected virtual void Localize() { }

        protected void AddCommand(ICommandInputData inputData, bool sendAsap = false) {
            Context.GameContext.CommandProcessor.Process(inputData, sendAsap);
        }

        /// <summary>
        /// The camera is taken from the nearest parent Canvas and cached; while none is found, each
        /// call searches again and the method returns Vector3.zero.
        /// </summary>
        public Vector3 GetViewportPosition() {
            if (CanvasCamera == null) {
                Canvas canvas = GetComponentInParent<Canvas>();
                if (canvas != null) {
                    CanvasCamera = canvas.worldCamera;
                }
            }

            if (CanvasCamera != null) {
                RectTransform rectTransform = GetComponent<RectTransform>();

                return FlyingUITextsBehaviour.GetViewportPosition(rectTransform, CanvasCamera);
            }

            return Vector3.zero;
        }

        #endregion

        public void LogMethod(string log) {
            Context.LogMethod(log);
        }
    }
}
