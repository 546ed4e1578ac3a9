/*
 * Drives a debug overlay. It has a hidden panel of restart and account-reset buttons that a
 * three-finger touch or events can toggle, and a reconnect button that appears when login fails.
 * Its other button handlers send debug commands through the game context's command processor or
 * trigger events on the aggregator. Init must run first, because it stores the aggregator and
 * registers the login-failed, visibility and start-presentation handlers. OnDestroy removes those
 * handlers only when Init has set the aggregator. Init leaves the buttons disabled, and Start or
 * any visibility change makes them interactable again.
 */
using DalleMex.CatsApplication;
using DalleMex.CatsApplication.ApplicationFlow;
using static DalleMex.CatsApplication.DeviceConsole;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Libraries.Backend;
using static DalleMex.Preloader.LoginToBackend;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class DebugPanelBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public Button ReconnectButton;
        public Button RestartButton;
        public Button ResetAccountButton;
        public GameObject DebugPanel;
        public GameObject ButtonsPanel;
        
        IModelsDeviceStore _modelsDeviceStore;
        IBackendFacade _backend;
        EventAggregator _eventAggregator;
        
        private MainContext _mainContext;

        /// <summary>
        /// oneDown records that touch index 0 has begun and not yet ended; twoDown does the same
        /// for touch index 1.
        /// </summary>
        private bool oneDown = false;
        private bool twoDown = false;
		
        /// <summary>
        /// Payload for showing or hiding the buttons panel: Visible gives the wanted state.
        /// </summary>
        public struct SetDebugButtonsVisiblityRequestedEvent : IEvent
        {
            public bool Visible;
        }
        
        public void Init(IModelsDeviceStore modelsDeviceStore, IBackendFacade backend, EventAggregator eventAggregator)
        {
            _mainContext = Context.MainContext;
            _modelsDeviceStore = modelsDeviceStore;
            _backend = backend;
            _eventAggregator = eventAggregator;

            _eventAggregator.Register<LoginFailedEvent>(OnConnectFailed);
            // This handler goes on the context's own aggregator, not the one passed in, and
            // OnDestroy removes it from that same aggregator.
            Context.EventAggregator.Register<SetDebugButtonsVisiblityRequestedEvent>(OnSetDebugButtonsVisibilityRequested);
            _eventAggregator.Register<StartPresentationContextRequestedEvent>(OnStartPresentationContext);
            
            // The panel starts hidden with its buttons non-interactable until a visibility
            // request, the start event or the touch gesture shows it.
            ButtonsPanel.gameObject.SetActive(false);
            DisableButtons();
        }

        private void OnStartPresentationContext(StartPresentationContextRequestedEvent evt)
        {
            // This runs only when the game settings have Game set. The player's start id then
            // selects a start definition, and that definition's show_debug_buttons flag decides
            // whether the panel appears.
            if (Context.GameContext.GameSettings.Game)
            {
                int startId = Context.GameContext.PlayerModelReadOnly.GetStartId();
                StartDefData startDef = Context.GameContext.DefinitionsModel.StartDefModel.GetDefinition(startId, false, true);
                ShowDebugButtons(startDef.show_debug_buttons);
            }
        }

        private void OnSetDebugButtonsVisibilityRequested(SetDebugButtonsVisiblityRequestedEvent evt)
        {
            bool visible = evt.Visible;
            ShowDebugButtons(visible);
        }

        /// <summary>
        /// The buttons become interactable whether the panel is shown or hidden, so hiding it
        /// leaves them enabled but out of view.
        /// </summary>
        private void ShowDebugButtons(bool show)
        {
            ButtonsPanel.gameObject.SetActive(show);
            EnableButtons();
        }

        private void OnDestroy()
        {
            // This is null only if Init never ran, in which case nothing was registered.
            if (_eventAggregator != null)
            {
                _eventAggregator.Unregister<LoginFailedEvent>(OnConnectFailed);
                Context.EventAggregator.Unregister<SetDebugButtonsVisiblityRequestedEvent>(OnSetDebugButtonsVisibilityRequested);
                _eventAggregator.Unregister<StartPresentationContextRequestedEvent>(OnStartPresentationContext);
            }
        }

        private void OnConnectFailed(LoginFailedEvent evt)
        {
            ShowReconnectButton();
        }

        private void EnableButtons()
        {
            RestartButton.interactable = true;
            ResetAccountButton.interactable = true;
        }

        private void DisableButtons()
        {
            RestartButton.interactable = false;
            ResetAccountButton.interactable = false;
        }

        private void Start()
        {
            ReconnectButton.gameObject.SetActive(false);
            EnableButtons();
        }
        
        private void Update()
        {
            // Three-finger gesture: touches 0 and 1 must each have begun and not ended, and then
            // the frame where touch 2 is in Began toggles the panel. For example, with two fingers
            // held, a third one landing gives touchCount 3 with both flags true, so the panel
            // flips once for that third touch.
            if (!oneDown && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                oneDown = true;
            }

            if (oneDown && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                oneDown = false;
            }
			
            if (!twoDown && Input.touchCount > 1 && Input.GetTouch(1).phase == TouchPhase.Began)
            {
                twoDown = true;
            }
			
            if (twoDown && Input.touchCount > 1 && Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                twoDown = false;
            }

            if (Input.touchCount == 3 && oneDown && twoDown)
            {
                if (Input.GetTouch(2).phase == TouchPhase.Began)
                {
                    ShowDebugButtons(!ButtonsPanel.gameObject.activeSelf);
                }
            }
        }

        private void ShowReconnectButton()
        {
            ReconnectButton.gameObject.SetActive(true);
        }

        public void OnReconnectButton()
        {
            ReconnectButton.gameObject.SetActive(false);
        }
   
        public void OnRestartButton()
        {
            // Disabling comes first so the restart and reset buttons stop taking taps once a
            // restart starts.
            DisableButtons();
            ApplicationRestart.Restart();
        }
        
        public void OnResetAccountButton()
        {
            // The reset command is processed before the restart, and the restart also disables the
            // buttons.
            Context.GameContext.CommandProcessor.Process(new ResetCommandInputData());
            OnRestartButton();
        }
        
        public void OnSaveToBackend()
        {
            Context.GameContext.CommandProcessor.Process(new StoreCommandInputData());
        }
   
        public void OnAddRandomItem()
        {
            // The same command instance is passed to all five calls.
            var cmd = new AddRandomItemCommandInputData();
            for (int i = 0; i < 5; i++)
            {
                Context.GameContext.CommandProcessor.Process(cmd, false);
            }
        }

        public void OnAddRandomWeapon()
        {
            // The same command instance is passed to all ten calls.
            var cmd = new AddRandomWeaponCommandInputData();
            for (int i = 0; i < 10; i++)
            {
                Context.GameContext.CommandProcessor.Process(cmd, false);
            }
        }
        
        public void OnAddRandomShard()
        {
            var cmd = new AddRandomShardCommandInputData();
            for (int i = 0; i < 10; i++)
            {
                Context.GameContext.CommandProcessor.Process(cmd, false);
            }
        }
   
        public void OnDebugButton()
        {
            DebugPanel.SetActive(!DebugPanel.activeSelf);
            // This unqualified OpenRequestedEvent is not the Stats one that OnStatsButton
            // triggers, and it fires on every tap, whether the panel just opened or closed.
            _eventAggregator.Trigger(typeof(OpenRequestedEvent));
        }
        
        public void OnStatsButton()
        {
            _eventAggregator.Trigger(typeof(CatsApplication.Stats.OpenRequestedEvent));
        }

        public void OnUnityPurchaseTest()
        {
            _eventAggregator.Trigger(typeof(UnityPurchaseTestEvent));
        }

        public void OnUnityPurchaseVerify()
        {
            _eventAggregator.Trigger(typeof(UnityPurchaseVerifyEvent));
        }
        
        public void OnGPGSLogin()
        {
            _eventAggregator.Trigger(typeof(GPGSLoginEvent));
        }
        
        public void OnGPGSLogout()
        {
            _eventAggregator.Trigger(typeof(GPGSLogoutEvent));
        }

        public void OnFightDebugButton()
        {
            // Each static flag flips on its own, so the two stay in step only if they started out
            // equal.
            UnitBar.ShowDebugValues = !UnitBar.ShowDebugValues;
            RewardsComponent.ShowLootText = !RewardsComponent.ShowLootText;
        }
    }
}
