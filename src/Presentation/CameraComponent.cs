/*
 * Drives the fight camera with DOTween: a horizontal local move and an orthographic-size zoom,
 * each held in its own tween field. Stage events move it to the current fight offset with a 2-unit
 * transition, or snap it back to x 0 at the default zoom when the stage ends. Request events run a
 * caller-defined tween and then dispatch the caller's Signal. Each new move or zoom kills the
 * running one of the same kind, so only one of each runs at a time.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
	[RequireComponent(typeof(Camera))]
	public class CameraComponent : FightComponentBehaviour
	{
		private Camera _camera;

		private Tweener _moveTween;

		private Tweener _zoomTween;

		private float _defaultZoom;

		private Signal _requestedMoveCompletedSignal;

		private Signal _requestedZoomCompletedSignal;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			_camera = GetComponent<Camera>();
			// The size found at startup is the base for both the stage-end reset and the fight
			// zoom.
			_defaultZoom = _camera.orthographicSize;
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			base.EventAggregator.Register<FightBackgroundCreatedEvent>(OnFightBackgroundCreated, HandlerPriority.NORMAL);
			base.EventAggregator.Register<MoveUnitsToStartPositionsEvent>(OnMoveUnitsToStartPositions, HandlerPriority.NORMAL);
			base.EventAggregator.Register<StageEndedEvent>(OnStageEnded, HandlerPriority.NORMAL);
			base.EventAggregator.Register<CameraMoveRequestedEvent>(OnCameraMoveRequested, HandlerPriority.NORMAL);
			base.EventAggregator.Register<CameraZoomRequestedEvent>(OnCameraZoomRequested, HandlerPriority.NORMAL);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			base.EventAggregator.Unregister<FightBackgroundCreatedEvent>(OnFightBackgroundCreated);
			base.EventAggregator.Unregister<MoveUnitsToStartPositionsEvent>(OnMoveUnitsToStartPositions);
			base.EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
			base.EventAggregator.Unregister<CameraMoveRequestedEvent>(OnCameraMoveRequested);
			base.EventAggregator.Unregister<CameraZoomRequestedEvent>(OnCameraZoomRequested);
		}

		private void OnStageEnded(StageEndedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			// A duration of 0 snaps the position and zoom back instead of animating them.
			MoveCamera(0f, 0f);
			ZoomCamera(_defaultZoom, 0f);
		}

		private void OnMoveUnitsToStartPositions(MoveUnitsToStartPositionsEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			MoveCameraToFight(2f);
		}

		private void OnFightBackgroundCreated(FightBackgroundCreatedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			// Passes the camera transform for both camera arguments of the parallax background.
			evt.ParallaxBackground.SetCamera(_camera.transform, _camera.transform);
		}

		private void MoveCameraToFight(float transitionDuration)
		{
			// The offset comes in logical units from the fights offset id and the current fight
			// position index, and is converted to Unity units before use as the target x.
			int fightOffset = FightUtils.GetFightOffset(base.FightViewDataProvider.FightsOffsetId, base.FightViewDataProvider.CurrentFightPositionIndex);
			float x = FightUtils.LogicalUnitsToUnityUnits(fightOffset);
			MoveCamera(x, transitionDuration);
			float fightZoom = FightUtils.GetFightZoom(base.FightViewDataProvider.FightsOffsetId, base.FightViewDataProvider.CurrentFightPositionIndex);
			// The sheet's zoom scales the default size: 1 keeps it, above 1 zooms in.
			ZoomCamera(_defaultZoom / fightZoom, transitionDuration);
		}

		/// <summary>
		/// Kill() is called without completing, so the old tween's OnComplete never runs. A killed
		/// requested move therefore never dispatches its signal.
		/// </summary>
		private void MoveCamera(float x, float transitionDuration)
		{
			if (_moveTween != null)
			{
				_moveTween.Kill();
			}
			// Only local x changes; y and z keep their current values.
			_moveTween = _camera.transform.DOLocalMoveX(x, transitionDuration).SetEase(Ease.InOutSine).OnComplete(delegate
			{
				OnMoveTweenCompleted();
			});
		}

		private void ZoomCamera(float zoom, float transitionDuration)
		{
			if (_zoomTween != null)
			{
				_zoomTween.Kill();
			}
			// Uses the default ease, unlike MoveCamera, which sets InOutSine.
			_zoomTween = _camera.DOOrthoSize(zoom, transitionDuration).OnComplete(delegate
			{
				OnZoomTweenCompleted();
			});
		}

		private void OnMoveTweenCompleted()
		{
			_moveTween = null;
		}

		private void OnZoomTweenCompleted()
		{
			_zoomTween = null;
		}

		private void OnCameraMoveRequested(CameraMoveRequestedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			if (_moveTween != null)
			{
				_moveTween.Kill();
			}
			// Stored in a field, so a later request replaces the signal of an earlier one that is
			// still running.
			_requestedMoveCompletedSignal = evt.SignalOnCompleted;
			_moveTween = _camera.transform.DOLocalMoveX(evt.X, evt.Duration).SetEase(evt.Ease).OnComplete(delegate
			{
				OnRequestedMoveCompleted();
			});
		}

		private void OnRequestedMoveCompleted()
		{
			// Cleared before dispatch, so a listener that requests a new move from the signal keeps
			// its tween.
			_moveTween = null;
			if (_requestedMoveCompletedSignal != null)
			{
				_requestedMoveCompletedSignal.Dispatch();
			}
		}

		private void OnCameraZoomRequested(CameraZoomRequestedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			if (_zoomTween != null)
			{
				_zoomTween.Kill();
			}
			_requestedZoomCompletedSignal = evt.SignalOnCompleted;
			// DOTween calls OnComplete only after all loops finish. With Loops 2 and a Yoyo
			// LoopType, the size goes to Zoom and back before the signal fires; with -1 (infinite
			// loops) it never fires.
			_zoomTween = _camera.DOOrthoSize(evt.Zoom, evt.Duration).SetEase(evt.Ease).OnComplete(delegate
			{
				OnRequestedZoomCompleted();
			})
				.SetDelay(evt.Delay)
				.SetLoops(evt.Loops, evt.LoopType);
		}

		private void OnRequestedZoomCompleted()
		{
			// Cleared before dispatch, for the same reason given for the move.
			_zoomTween = null;
			if (_requestedZoomCompletedSignal != null)
			{
				_requestedZoomCompletedSignal.Dispatch();
			}
		}
	}
}
