/*
 * Drives the tutorial pointer through its Animator triggers. Click plays a tap, DragFromTo loops a
 * DOTween drag from one transform to another, and Hide stops any drag loop and plays the hide
 * state. OnGameContextReady must have run first, since it caches the Image and Animator that the
 * other methods use.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class TutorialArrow : Behaviour
    {
        private Image _image;
        private Animator _animator;
        private Sequence _dragDropSequence;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _image = GetComponentInChildren<Image>();
            _animator = GetComponent<Animator>();
        }

        public void Hide()
        {
            if (_dragDropSequence != null)
            {
                _dragDropSequence.Kill();
                _dragDropSequence = null;
            }
            // Clears any queued drag or click trigger so that it cannot fire after the hide.
            _animator.ResetTrigger("drag");
            _animator.ResetTrigger("click");
            _animator.SetTrigger("hide");
        }

        public void DragFromTo(Transform start, Vector3 startOffset, Transform end, Vector3 endOffset, float duration)
        {
            // Reparents the arrow to the enclosing canvas and copies that canvas object's layer.
            transform.SetParent(transform.GetComponentInParent<Canvas>().transform);
            gameObject.SetLayer(transform.parent.gameObject.layer);
            _animator.SetTrigger("dragStart");
            transform.position = start.position + startOffset;
            if (_dragDropSequence != null)
            {
                _dragDropSequence.Kill();
            }
            _dragDropSequence = DOTween.Sequence();
            // This zero-duration move resets the position at the start of every loop. One loop
            // lasts the duration plus 1.3 seconds; for example, with a duration of 1 it runs a
            // jump, a 0.5 s pause, a 1 s move and a 0.8 s pause.
            _dragDropSequence.Append(transform.DOMove(start.position + startOffset, 0f));
            _dragDropSequence.AppendCallback( () =>
            {
                _animator.SetTrigger("dragStart");
            });
            _dragDropSequence.AppendInterval(0.5f);
            _dragDropSequence.Append(transform.DOMove(end.position + endOffset, duration).SetEase(Ease.Linear));
            _dragDropSequence.AppendCallback( () =>
            {
                _animator.SetTrigger("dragEnd");
            });
            _dragDropSequence.AppendInterval(0.8f);
            // -1 loops indefinitely, so only Hide or a later call stops it. A second call without
            // Hide kills the earlier sequence before starting another.
            _dragDropSequence.SetLoops(-1);
            
        }

        public void Click()
        {
            // The layer is copied before the null check, so it changes even when there is no
            // Animator.
            gameObject.SetLayer(transform.parent.gameObject.layer);
            if (_animator == null)
            {
                return;
            }
            _animator.SetTrigger("click");
        }
    }
}
