/*
 * Makes a UI cell whose content can be dragged out, even when the cell sits inside a scrolling
 * LoopScrollRect. Pointer down records where the press started. Begin drag either starts the drag
 * at once (no scroll rect) or waits while OnDrag forwards movement to the scroll rect and
 * CheckPossibleDrag decides from the pointer's direction whether the gesture is a drag. A started
 * drag shows the DraggableContainer and moves it with the cursor. OnEndDrag either ends the scroll
 * or hides the container. Overlaps lets callers test the dragged visual against a drop target.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DalleMex.Pooler;
using Debug = UnityEngine.Debug;

namespace DalleMex.Presentation
{
    public class ContentContainer : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPoolState, IPointerDownHandler
    {
        protected bool _dragging = false;
        protected Vector3 _startPosition;

        public DraggableContainer DraggableContainer;

        /// <summary>
        /// Position and time recorded by OnPointerDown; CheckPossibleDrag measures movement from
        /// this press point, as it never updates it.
        /// </summary>
        private Vector3? _down;
        private LoopScrollRect _scrollRect;
        private Vector2 _pointerStartLocalCursor;
        private Vector3 _prevMousePosition;
        private bool _checkPossibleDrag;
        private Vector3 _mousePositionDelta;
        private int _pixelDragThreshold;
        private float _dragStartedTime;
        private bool _verticalScroll;
        private bool _expiredDragging;
        private float _decelerationRate;

        public object Content { get; protected set; }
        public RectTransform RectTransform => transform as RectTransform;
        
        protected void Start()
        {
            if (DraggableContainer != null)
            {
                DraggableContainer.Hide();
            }

            // Scales the drag threshold with screen density and keeps at least 5: at 160 dpi it is
            // 5, at 480 dpi it is 15.
            _pixelDragThreshold = Mathf.Max(5, (int) (5 * Screen.dpi / 160f));
        }
        
        protected virtual bool CanDrag()
        {
            return !IsEmpty;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Drags with buttons other than the left one are ignored.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // The scroll rect is looked up again on every drag, because OnEndDrag clears it.
            _scrollRect = GetComponentInParent<LoopScrollRect>();
            _expiredDragging = false;

            if (_scrollRect != null)
            {
                _verticalScroll = _scrollRect.vertical;
            }
            
            _scrollRect?.OnBeginDrag(eventData);
            
            _pointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out _pointerStartLocalCursor);

            // With no scroll rect there is nothing to tell apart, so the drag starts at once;
            // inside a scroll rect the decision waits for the first moves in OnDrag.
            if (_scrollRect == null)
            {
                StartDrag();
                _checkPossibleDrag = false;
            }
            else
            {
                _checkPossibleDrag = true;
            }
        }

        protected virtual void StartDrag()
        {
            // CanDrag is false for an empty cell, so the drag stays off and the container is not
            // shown.
            if (CanDrag())
            {
                _dragging = true;
                _startPosition = DraggableContainer.transform.localPosition;
                DraggableContainer.Show(Content);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Until the drag starts, movement goes to the scroll rect so the list keeps scrolling.
            if (!_dragging && _scrollRect != null && _scrollRect.IsDraging())
            {
                _scrollRect.OnDrag(eventData);
            }

            // Moves the pointer can't be mapped into this cell's rectangle are dropped.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out Vector2 localCursor))
            {
                return;
            }

            if (_checkPossibleDrag)
            {
                CheckPossibleDrag(localCursor, eventData);
            }

            if (_dragging)
            {
                // The container follows the cursor in this cell's local space.
                DraggableContainer.transform.localPosition = localCursor;
            }
        }

        /// <summary>
        /// Decides whether the gesture is a drag, using the movement since the press. With a
        /// vertical list and a delta of (30, 10), the sideways 30 is more than twice 10, so it
        /// drags. A mostly-along-scroll move drags only when its x distance is over three times the
        /// pixel threshold and more than 0.2 s have passed since the press.
        /// </summary>
        private void CheckPossibleDrag(Vector3 localCursor, PointerEventData eventData)
        {
            _mousePositionDelta = localCursor - _prevMousePosition;

            var orthogonalValue = Math.Abs(_verticalScroll ? _mousePositionDelta.x : _mousePositionDelta.y);
            var offsetValue = Math.Abs(_verticalScroll ? _mousePositionDelta.y : _mousePositionDelta.x);

            var drag = false;
            if (orthogonalValue > 2 * offsetValue)
            {
                drag = true;
            }
            else if (Math.Abs(_mousePositionDelta.x) > _pixelDragThreshold * 3 && Time.realtimeSinceStartup - _dragStartedTime > 0.2)
            {
                drag = true;
            }
            else
            {
            }

            if (drag)
            {
                StartDrag();
            }

            // Once the drag starts, the scroll rect's drag is ended and its deceleration set very
            // low, so the list comes to rest while the item is dragged.
            if (_dragging && _scrollRect != null && _scrollRect.IsDraging())
            {
                _decelerationRate = _scrollRect.decelerationRate;
                _scrollRect.OnEndDrag(eventData);
                _scrollRect.decelerationRate = 0.00135f; // must be same decelertion as in loop list component
            }

            // The check stops after a drag has started; until then it runs on every move.
            if (_dragging)
            {
                _checkPossibleDrag = false;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (_scrollRect != null)
            {
                // Puts the scroll deceleration back to its normal value after CheckPossibleDrag
                // lowered it.
                _scrollRect.decelerationRate = 0.135f;
            }
            
            if (!_dragging)
            {
                if (_scrollRect != null && _scrollRect.IsDraging())
                {
                    _scrollRect.OnEndDrag(eventData);
                    _scrollRect = null;
                }
            }
            else
            {
                HideDraggableContainer();
                _dragging = false;
            }
            
            _scrollRect = null;
        }

        /// <summary>
        /// Resets the container to the cell's origin before hiding, so the next drag starts from
        /// the center.
        /// </summary>
        protected void HideDraggableContainer()
        {
            DraggableContainer.transform.localPosition = Vector3.zero;
            DraggableContainer.Hide();
        }

        public bool Overlaps(RectTransform rectTransform)
        {
            return RectOverlaps(rectTransform, DraggableContainer.transform as RectTransform);
        }

        /// <summary>
        /// Builds axis-aligned world rectangles from the corners (bottom-left at index 0, top-left
        /// at 1, top-right at 2); rotation is not taken into account.
        /// </summary>
        protected bool RectOverlaps(RectTransform rectTrans1, RectTransform rectTrans2)
        {
            var n = new Vector3[4];
            rectTrans1.GetWorldCorners(n);

            var r1 = new Rect(n[0].x, n[0].y, n[2].x - n[0].x, n[1].y - n[0].y);
            rectTrans2.GetWorldCorners(n);
            var r2 = new Rect(n[0].x, n[0].y, n[2].x - n[0].x, n[1].y - n[0].y);
            
            return r1.Overlaps(r2);
        }

        public bool IsEmpty => Content == null;

        /// <summary>
        /// Refuses only when the cell is already filled and swapping is not allowed.
        /// </summary>
        public virtual bool CanFill(object content, bool canSwap = false)
        {
            if (!IsEmpty && !canSwap)
            {
                return false;
            }

            return true;
        }

        public virtual void Empty()
        {
            Content = null;
        }

        public virtual void OnAcquiredPooler()
        {
            //nothing
        }

        /// <summary>
        /// Hides the dragged visual when the cell goes back to the pool, so a drag cut off midway
        /// leaves nothing showing.
        /// </summary>
        public virtual void OnReturnedPooler()
        {
            HideDraggableContainer();
        }

        protected bool IsParentDragging()
        {
            return _scrollRect != null ? _scrollRect.IsDraging() : false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out Vector2 localCursor))
            {
                return;
            }

            _prevMousePosition = localCursor;
            _dragStartedTime = Time.realtimeSinceStartup;
        }
    }
}
