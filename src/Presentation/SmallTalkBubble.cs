using DG.Tweening;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A speech bubble above a fighter's head, pooled; it fades out after its duration and goes
    /// back to the pool.
    /// </summary>
    public class SmallTalkBubble : Behaviour
    {
        public readonly Signal<SmallTalkBubble> SignalRemoved = new Signal<SmallTalkBubble>();

        public TextMeshProUGUI Text;
        public CanvasGroup CanvasGroup;

        private const float FADE_DURATION = 0.3f;

        private UnitView _unitView;

        public void SetData(UnitView unitView, string text, float duration)
        {
            _unitView = unitView;
            Text.text = text;
            CanvasGroup.DOKill();
            CanvasGroup.alpha = 1;
            Follow();

            unitView.AddSmallTalkBubble(this);
            // Killed with the bubble, so a bubble taken again from the pool is not faded early.
            CanvasGroup.DOFade(0, FADE_DURATION).SetDelay(duration).OnComplete(RemoveInstant);
        }

        /// <summary>
        /// Fades out, then goes back to the pool. Does nothing once the bubble is gone.
        /// </summary>
        public void Remove()
        {
            if (_unitView == null)
            {
                return;
            }

            CanvasGroup.DOKill();
            CanvasGroup.DOFade(0, FADE_DURATION).OnComplete(RemoveInstant);
        }

        public void RemoveInstant()
        {
            if (_unitView == null)
            {
                return;
            }

            CanvasGroup.DOKill();
            _unitView = null;
            PresentationContext.Pools.Return(this);
            SignalRemoved.Dispatch(this);
        }

        private void LateUpdate()
        {
            Follow();
        }

        private void Follow()
        {
            if (_unitView != null)
            {
                var worldPosition = _unitView.HeadTopTransform.position + new Vector3(0, Constants.Instance.fight_hp_bar_offset_y, 0);
                transform.localPosition = FightUtils.WorldToScreenPosition(worldPosition, _unitView.FightBehaviour.Camera, _unitView.FightBehaviour.Canvas);
            }
        }
    }
}
