/*
 * Animates pooled floating labels on a UI canvas and requests them through the panel system.
 * FlyingUIText fades through its CanvasGroup, optionally rises, and signals when finished. Its
 * pool callbacks toggle the object and stop canvas fades on return. FlyingUITexts opens the
 * FlyingTexts panel with an id and text, plus an optional position or container.
 */
using DG.Tweening;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace DalleMex.Presentation
{
    public class FlyingUIText : MonoBehaviour, IPoolState
    {
        private TextMeshProUGUI _text;
        private CanvasGroup _canvasGroup;
        public readonly Signal<FlyingUIText> SignalOnFinished = new Signal<FlyingUIText>();
        private RectTransform _rectTransform;


        public float HalfOfMaxWidth { get; private set; }

        public float HalfOfMaxHeight { get; private set; }


        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _text = GetComponentInChildren<TextMeshProUGUI>();
            _canvasGroup = GetComponent<CanvasGroup>();
            // Half of the rect size as it is at Awake; later resizes do not update these values.
            HalfOfMaxWidth = GetComponent<RectTransform>().rect.width / 2;
            HalfOfMaxHeight = GetComponent<RectTransform>().rect.height / 2;
        }
        

        public void SetText(string text)
        {
            _text.text = text;
        }



        public void FadeInFlyUpAndFadeOut()
        {
            // Alpha snaps to 0 and fades in over 0.1s while the label rises relative to its
            // position. The fade-out runs from 0.3s to duration minus 0.1. For example, a duration
            // of 1.5 fades from 0.3 to 1.4 and signals at 1.6.
            _canvasGroup.DOFade(0, 0f);
            _canvasGroup.DOFade(1f, 0.1f);
            
            _rectTransform.DOAnchorPos(new Vector2(0, Constants.Instance.flying_ui_text_offset_y), Constants.Instance.flying_ui_text_duration).SetRelative();
            _canvasGroup.DOFade(0, (Constants.Instance.flying_ui_text_duration - 0.4f)).SetDelay(0.3f);
            DelayedCall.To(OnFinished, Constants.Instance.flying_ui_text_duration + 0.1f);
        }
        
        
        public void FadeInAndFadeOut()
        {
            _canvasGroup.DOFade(0, 0f);
            _canvasGroup.DOFade(1f, 0.1f);
            // The fade-out starts at duration minus 0.2 and lasts duration minus 0.1. For example,
            // a duration of 1 fades from 0.8 to 1.7, and the finished signal fires at 1.1.
            _canvasGroup.DOFade(0, Constants.Instance.flying_ui_text_duration - 0.1f).SetDelay(Constants.Instance.flying_ui_text_duration - 0.2f);
            DelayedCall.To(OnFinished, Constants.Instance.flying_ui_text_duration + 0.1f);
        }


        private void OnFinished()
        {
            SignalOnFinished.Dispatch(this);
        }
        

        public void OnAcquiredPooler()
        {
            gameObject.SetActive(true);
        }

        public void OnReturnedPooler()
        {
            // Stops fades targeting the canvas group before deactivating, so a reused instance
            // does not inherit them.
            DOTween.Kill(_canvasGroup);
            gameObject.SetActive(false);
        }

    }

    public class FlyingUITexts : PixelModel<PresentationContext>
    {
        
        /// <summary>
        /// The overloads open the same panel. They differ only in which optional field they set:
        /// none, Position or Container.
        /// </summary>
        public void ShowFlyingText(string id, string text)
        {
            Context.PanelModel.OpenPanel<FlyingUITextsBehaviour.FlyingUITextsPanelProperties>(Panel.FlyingTexts, new FlyingUITextsBehaviour.FlyingUITextsPanelProperties
            {
                Id = id,
                Text = text,
            });
        }

        public void ShowFlyingText(string id, string text, Vector2 position)
        {
            Context.PanelModel.OpenPanel<FlyingUITextsBehaviour.FlyingUITextsPanelProperties>(Panel.FlyingTexts, new FlyingUITextsBehaviour.FlyingUITextsPanelProperties
            {
                Id = id,
                Text = text,
                Position = position
            });
        }
        
        public void ShowFlyingLootText(string id, string text, Transform container)
        {
            Context.PanelModel.OpenPanel<FlyingUITextsBehaviour.FlyingUITextsPanelProperties>(
                Panel.FlyingTexts, new FlyingUITextsBehaviour.FlyingUITextsPanelProperties {
                    Id = id, 
                    Text = text,
                    Container = container
                });
        }
    }
}
