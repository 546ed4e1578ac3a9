/*
 * Lets the player drag the fight view by pointer, moving SwipeTransform within set bounds, then
 * eases it back to its origin on release. Background down and up events for this core loop switch
 * dragging on and off. The per-frame Tick, registered with the presentation context, applies the
 * pointer movement while dragging. A new press kills any return tween still running, so the drag
 * and the return never fight over the transform.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.CatsApplication;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class CameraSwipeComponent : FightComponentBehaviour, ITickable
	{
		public Transform SwipeTransform;

		public float MaxOffsetX;

		public float MaxOffsetY;

		public float MoveCoef;

		public float ReturnSpeed;

		private bool _isDragging;

		private Vector3 _dragStartPosition;

		private Tween _returnTween;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			// Registration makes the presentation context call Tick; without it the drag would
			// never move the transform.
			base.PresentationContext.AddTickableBehaviour(this);
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			base.EventAggregator.Register<BgDownEvent>(OnDown, HandlerPriority.NORMAL);
			base.EventAggregator.Register<BgUpEvent>(OnUp, HandlerPriority.NORMAL);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			base.EventAggregator.Unregister<BgDownEvent>(OnDown);
			base.EventAggregator.Unregister<BgUpEvent>(OnUp);
		}

		private void OnDown(BgDownEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			_isDragging = true;
			_dragStartPosition = GetMousePosition();
			if (_returnTween != null)
			{
				_returnTween.Kill();
			}
		}

		private void OnUp(BgUpEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			_isDragging = false;
			// SetSpeedBased makes ReturnSpeed a speed rather than a duration, so a longer return
			// distance takes more time.
			_returnTween = SwipeTransform.DOLocalMove(Vector3.zero, ReturnSpeed).SetEase(Ease.OutQuad).SetSpeedBased()
				.OnComplete(delegate
				{
					OnReturnTweenCompleted();
				});
		}

		private void OnReturnTweenCompleted()
		{
			_returnTween = null;
		}

		public void Tick()
		{
			if (_isDragging)
			{
				Vector3 mousePosition = GetMousePosition();
				// Start minus current, so the transform moves against the pointer. With MoveCoef
				// 1, a pointer moving +0.5 in world x lowers localPosition.x by 0.5 before
				// clamping.
				Vector3 vector = _dragStartPosition - mousePosition;
				vector *= MoveCoef;
				Vector3 localPosition = SwipeTransform.localPosition + vector;
				localPosition.x = Mathf.Clamp(localPosition.x, 0f - MaxOffsetX, MaxOffsetX);
				localPosition.y = Mathf.Clamp(localPosition.y, 0f - MaxOffsetY, MaxOffsetY);
				localPosition.z = 0f;
				SwipeTransform.localPosition = localPosition;
				// The start point moves forward each tick, so every frame adds only that frame's
				// delta rather than the total drag.
				_dragStartPosition = mousePosition;
			}
		}

		private Vector3 GetMousePosition()
		{
			Vector3 mousePosition = Input.mousePosition;
			// Clamping to the screen bounds stops a pointer outside the window from pushing the
			// view further.
			mousePosition.x = Mathf.Clamp(mousePosition.x, 0f, Screen.width);
			mousePosition.y = Mathf.Clamp(mousePosition.y, 0f, Screen.height);
			return base.FightBaseBehaviour.Camera.ScreenToWorldPoint(mousePosition);
		}
	}
}
