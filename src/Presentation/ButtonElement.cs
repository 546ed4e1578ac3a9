using DalleMex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A button that can be found by scene and name, locked with a reason, and that reports its
    /// clicks as ClickedEvent.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonElement : VisualElement
    {
        public struct ClickedEvent : IEvent
        {
            public string Name;
            public string Scene;
        }

        protected bool _isLocked;
        protected ButtonLock _buttonLock;

        private Button _button;

        public bool interactable
        {
            get { return Button.interactable; }
            set { Button.interactable = value; }
        }

        private Button Button
        {
            get
            {
                if (_button == null)
                {
                    _button = GetComponent<Button>();
                }

                return _button;
            }
        }

        public new static ButtonElement Get(string scene, string name)
        {
            return VisualElement.Get(scene, name) as ButtonElement;
        }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // Raised after registration, so a remembered lock can find this button through Get.
            EventAggregator.Trigger(new ButtonElementCreatedEvent
            {
                Name = _name,
                Scene = _scene
            });
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            Button.onClick.AddListener(OnClicked);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            Button.onClick.RemoveListener(OnClicked);
        }

        /// <summary>
        /// Covers the button with a lock taken from the pools; a click on the lock shows the reason.
        /// </summary>
        public virtual void Lock(string reason, bool isLockIconVisible = true, string text = null)
        {
            _isLocked = true;
            Button.interactable = false;

            if (_buttonLock == null)
            {
                _buttonLock = PresentationContext.Pools.Acquire<ButtonLock>(transform);
            }

            _buttonLock.SetLock(reason, isLockIconVisible, text);
            Grayscale(true);
        }

        public virtual void Unlock()
        {
            _isLocked = false;
            Button.interactable = true;

            if (_buttonLock != null)
            {
                PresentationContext.Pools.Return(_buttonLock);
                _buttonLock = null;
            }

            Grayscale(false);
        }

        /// <summary>
        /// Greys the images of the button while it is locked.
        /// </summary>
        protected virtual void Grayscale(bool on)
        {
            foreach (Image image in GetComponentsInChildren<Image>(true))
            {
                image.color = on ? Color.gray : Color.white;
            }
        }

        private void OnClicked()
        {
            EventAggregator.Trigger(new ClickedEvent
            {
                Name = _name,
                Scene = _scene
            });
        }
    }
}
