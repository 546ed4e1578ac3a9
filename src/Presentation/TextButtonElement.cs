using DG.Tweening;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A button with a label; it can flash a colour and a message when its action is refused.
    /// </summary>
    public class TextButtonElement : ButtonElement
    {
        public TextMeshProUGUI Text;

        private const float NEGATIVE_RESPONSE_DURATION = 0.5f;

        public void SetText(string text)
        {
            Text.text = text;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Tints the label with the color and fades it back; a message, if any, flies up from the
        /// button.
        /// </summary>
        public void ShowNegativeResponse(Color color, string message)
        {
            // A flash still running is finished first, so the colour read is the label's own.
            Text.DOKill(true);
            Color original = Text.color;
            Text.color = color;
            Text.DOColor(original, NEGATIVE_RESPONSE_DURATION);

            if (message != null)
            {
                PresentationContext.FlyingUITexts.ShowFlyingText("FlyingUIText", message, GetViewportPosition());
            }
        }
    }
}
