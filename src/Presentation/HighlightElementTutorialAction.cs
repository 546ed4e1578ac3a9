/*
 * Tutorial step that draws attention to a scene element by pulsing its scale with a DOTween yoyo
 * tween. After the id come the scene, scale factor, duration, loop count and ease. Execute looks
 * up the element, stops any running tween on it and starts the pulse.
 */
using DG.Tweening;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HighlightElementTutorialAction : TutorialAction
    {
        private string _element;
        private string _scene;
        private float _scaleCoef;
        private float _duration;
        private int _loopCount;
        private Ease _ease;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _element = id;
            _scene = GetNextString();
            _scaleCoef = GetNextFloat();
            _duration = GetNextFloat();
            _loopCount = GetNextInt();
            _ease = GetNextEnum<Ease>();
        }

        protected override void Execute()
        {
            base.Execute();

            VisualElement visualElement = VisualElement.Get(_scene, _element);

            if (visualElement != null)
            {
                // DOKill(true) completes and removes existing tweens on the transform first, so
                // the base scale read next is the finished size and not a mid-pulse value.
                visualElement.transform.DOKill(true);

                Vector3 scale = visualElement.transform.localScale;
                // The target is relative to the current scale. For example, a scale of (1,1,1)
                // with a coefficient of 1.2 grows to (1.2,1.2,1.2) and then yoyos back.
                scale *= _scaleCoef;

                // In DOTween, a loop count of -1 repeats forever, and with Yoyo every other loop
                // plays back toward the starting scale.
                visualElement.transform.DOScale(scale, _duration)
                    .SetLoops(_loopCount, LoopType.Yoyo)
                    .SetEase(_ease);
            }
            else
            {
                Log.Warning("HighlightElementTutorialAction failed to find object: " + _element + " in:" + _scene);
            }
        }
    }
}
