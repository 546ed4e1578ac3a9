using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Pooled cover of a locked button: a lock icon and an optional text; a click on it shows why
    /// the button is locked.
    /// </summary>
    public class ButtonLock : Behaviour
    {
        public GameObject LockIcon;
        public TextMeshProUGUI Text;

        /// <summary>
        /// Camera used to place the reason text; without one, the camera of the lock's canvas.
        /// </summary>
        public Camera Camera;
        /// <summary>
        /// Set by the city locations with their camera; the placement does not read it.
        /// </summary>
        public RectTransform CanvasRect;

        private string _reason;

        public void SetLock(string reason, bool isLockIconVisible, string text)
        {
            _reason = reason;
            LockIcon.SetActive(isLockIconVisible);
            Text.gameObject.SetActive(text != null);
            Text.text = text ?? string.Empty;
        }

        /// <summary>
        /// Click handler: the reason flies up from the lock.
        /// </summary>
        public void OnClicked()
        {
            if (string.IsNullOrEmpty(_reason))
            {
                return;
            }

            Vector2 position = Camera != null ? (Vector2) Camera.WorldToViewportPoint(transform.position) : (Vector2) GetViewportPosition();
            PresentationContext.FlyingUITexts.ShowFlyingText("FlyingUIText", _reason, position);
        }
    }
}
