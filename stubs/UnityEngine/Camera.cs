// Stand-in for the Unity engine's Camera and Canvas. The camera is orthographic and looks down the
// z axis from its position (rotation is not applied); it fills the whole Screen. Nothing is drawn.
namespace UnityEngine
{
    public sealed class Camera : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private float m_Depth;
        [SerializeField] private float m_OrthographicSize = 5f;
        // Not serialized, so that no placeholder fills it: a camera draws to the screen unless told.
        private RenderTexture m_TargetTexture;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        /// <summary>Half the height of the view, in world units.</summary>
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        private Vector2 ViewSize => new Vector2(2f * m_OrthographicSize * Screen.width / Screen.height, 2f * m_OrthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            Vector2 view = ViewSize;
            return new Vector3(
                eye.x + (position.x / Screen.width - 0.5f) * view.x,
                eye.y + (position.y / Screen.height - 0.5f) * view.y,
                eye.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            Vector2 view = ViewSize;
            return new Vector3((position.x - eye.x) / view.x + 0.5f, (position.y - eye.y) / view.y + 0.5f, position.z - eye.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    public sealed class Canvas : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private float m_ScaleFactor = 1f;
        // Not serialized, so that no placeholder fills it: an overlay canvas has no camera.
        private Camera m_Camera;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        /// <summary>The UI scale; a CanvasScaler would set it, and 1 leaves the layout as authored.</summary>
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }
    }
}
