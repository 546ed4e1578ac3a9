/*
 * Shows a text label over the screen with fades. SetText fades a message in over 0.3 s, starts
 * fading it out 2.2 s later and clears the string at 2.3 s. SetTextPermanent fades in over 0.1 s
 * and stays until FadeOutText.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class CampaignFullScreenText : Behaviour
    {
        private TextMeshProUGUI _text;

        private void Awake()
        {
            // Starts with empty, fully transparent text; SetTextPermanent does its own lookup when
            // _text is still null.
            if (_text == null)
            {
                _text = GetComponent<TextMeshProUGUI>();
                _text.text = string.Empty;
                _text.DOFade(0f, 0);
            }
        }

        public void SetText(string text)
        {
            _text.DOFade(0f, 0);

            _text.text = text;
            _text.DOFade(1f, 0.3f);
            _text.DOFade(0f, 0.3f).SetDelay(2.2f);
            // Fires at 2.3 s, while the fade-out that began at 2.2 s is still running, so the text
            // is emptied 0.1 s into that 0.3 s fade.
            DelayedCall.To(OnSetTextFinished, 2.3f);
        }

        public void SetTextPermanent(string text)
        {
            if (_text == null)
            {
                _text = GetComponent<TextMeshProUGUI>();
            }

            _text.DOFade(0f, 0);

            _text.text = text;
            _text.DOFade(1f, 0.1f);
        }

        public void FadeOutText()
        {
            _text.DOFade(0f, 0.3f);
        }

        private void OnSetTextFinished()
        {
            _text.text = string.Empty;
        }
    }
}
