using DalleMex.CatsApplication;
using UnityEngine;

namespace DalleMex.Presentation
{
    public partial class MainScreenCameraPan : Behaviour, ITickable 
    {
        /// <summary>
        /// MaxX and MinX bound the camera's x position in world units; only x is clamped.
        /// </summary>
        public float MaxX;
        
        public float MinX;
        
        private Camera _camera;
        
        private bool _isDragging = false;
        
        private Vector3 _origin;
        
        private Vector3 _diference;

        private Vector3 _previousFrameMousePosition;

        private bool _isPanDispatched;

        /// <summary>
        /// A press counts as a pan once the pointer has moved more than this many world units in
        /// total...
        /// </summary>
        private const float TresholdDistance = 1f;
        
        /// <summary>
        /// ...or once it has been held longer than this many seconds, whichever comes first.
        /// </summary>
        private const float TresholdDuration = .2f;

        private float _currentDistance;

        private float _currentDuration;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _camera = GetComponent<Camera>();
            PresentationContext.AddTickableBehaviour(this);
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
        }
        
        /// <summary>
        /// Runs from the presentation tick list, not from Update; registration happens in
        /// OnGameContextReady.
        /// </summary>
        public void Tick()
        {
            if(Input.GetMouseButtonDown(0) && PresentationContext.CameraPanStatus.CanStartDrag())
            {
                _isDragging = true;
                // The press point is held in world space; the camera is moved each frame so this
                // point stays under the pointer.
                _origin = _camera.ScreenToWorldPoint(Input.mousePosition);
                EventAggregator.Trigger(typeof(OnCameraPanStart));
                _currentDistance = 0;
                _currentDuration = 0;
                _isPanDispatched = false;
                // The distance sum starts from the press point, taken relative to the camera as the
                // pointer is below, so the first frame adds only the movement since the press.
                _previousFrameMousePosition = _origin - _camera.transform.position;
            }

            if(_isDragging && Input.GetMouseButtonUp(0))
            {
                _isDragging = false;
                EventAggregator.Trigger(typeof(OnCameraPanEnd));
            }
            
            if (_isDragging)
            {
                Vector3 map_position = _camera.transform.position;
                Vector3 mousePosition = _camera.ScreenToWorldPoint(Input.mousePosition);
                _diference = mousePosition - map_position;

                // This is path length, not net offset, so moving back and forth still adds up
                // toward the threshold. It is measured relative to the camera, so the camera's own
                // pan does not count.
                _currentDistance += (_previousFrameMousePosition - _diference).magnitude;
                _previousFrameMousePosition = _diference;
                _currentDuration += Time.deltaTime;

                // OnCameraPanDetected fires at most once per drag; for example, holding still for
                // 0.25 s passes the 0.2 s limit with no movement.
                if (!_isPanDispatched && (_currentDistance > TresholdDistance || _currentDuration > TresholdDuration))
                {
                    _isPanDispatched = true;
                    EventAggregator.Trigger(typeof(OnCameraPanDetected));
                }

                // Camera position = origin - (pointer - camera). When the pointer moves right, the
                // camera moves left, so the world follows the finger.
                Vector3 newPos = _origin - _diference;
                newPos.x = Mathf.Clamp(newPos.x, MinX, MaxX);
                // Y and z are kept from the current camera, so panning is horizontal only.
                newPos.y = map_position.y;
                newPos.z = map_position.z;

                _camera.transform.position = newPos;
            }
        }
    }
}
