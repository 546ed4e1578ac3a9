// Stand-in for the LoopScrollRect package (UnityEngine.UI), in the modified form that the game
// extends: a recycling scroll list. With no layout here, RefillCells gives every one of totalCount
// cells a child of content and asks the data source to fill it. A data source with CustomPool
// gives the cells from its own pool and takes them back.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Fills one cell of a LoopScrollRect; with CustomPool it also gives the cells and takes them back.</summary>
    public interface LoopScrollDataSource
    {
        bool CustomPool { get; }

        GameObject GetObject(int index, Transform parent = null);

        void ReturnObject(Transform oldItem);

        void ProvideData(Transform transform, int idx);
    }

    public abstract class LoopScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public int totalCount;
        public float threshold = 100;
        public bool LockedUpdate;
        public bool vertical = true;
        public float decelerationRate = 0.135f;
        public RectTransform content;
        public LoopScrollDataSource dataSource;

        protected int directionSign;
        protected GridLayoutGroup m_GridLayout;
        protected float contentSpacing;

        private bool _dragging;
        private int _itemTypeStart;
        private int _itemTypeEnd;
        private readonly List<Transform> _cells = new List<Transform>();

        protected abstract float GetSize(RectTransform item);

        protected abstract float GetDimension(Vector2 vector);

        protected abstract Vector2 GetVector(float value);

        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            if (content == null)
            {
                content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
                content.SetParent(transform, false);
            }
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
        }

        public bool IsDraging()
        {
            return _dragging;
        }

        public void ClearCells()
        {
            while (DeleteItemAtEnd() > 0)
            {
            }
            _itemTypeStart = _itemTypeEnd = 0;
        }

        public void RefillCells(int offset = 0)
        {
            ClearCells();
            _itemTypeStart = offset;
            _itemTypeEnd = offset;
            // Unlike the package, which fills only the viewport, this creates a cell for every
            // index from offset to totalCount.
            while (NewItemAtEnd() > 0)
            {
            }
        }

        public void RefreshCells()
        {
            for (int i = _itemTypeStart; i < _itemTypeEnd; i++)
            {
                Source?.ProvideData(_cells[i - _itemTypeStart], i);
            }
        }

        public void SrollToCell(int index, float speed)
        {
            // The speed is ignored: there is no animation, and the list is refilled from the index
            // instead.
            RefillCells(Mathf.Clamp(index, 0, totalCount));
        }

        protected float NewItemAtEnd()
        {
            if (_itemTypeEnd >= totalCount)
            {
                return 0;
            }
            int slot = _itemTypeEnd - _itemTypeStart;
            Transform cell = CustomPool ? Source.GetObject(_itemTypeEnd, content).transform : slot < content.childCount ? content.GetChild(slot) : CreateCell();
            cell.gameObject.SetActive(true);
            _cells.Add(cell);
            Source?.ProvideData(cell, _itemTypeEnd);
            _itemTypeEnd++;
            return 1;
        }

        protected float NewItemAtStart()
        {
            // Always 0 here, as are DeleteItemAtStart and OnDrag, so cells are never added or
            // removed at the start and dragging moves nothing.
            return 0;
        }

        protected float DeleteItemAtEnd()
        {
            if (_itemTypeEnd <= _itemTypeStart)
            {
                return 0;
            }
            _itemTypeEnd--;
            Transform cell = _cells[_itemTypeEnd - _itemTypeStart];
            _cells.RemoveAt(_itemTypeEnd - _itemTypeStart);
            if (CustomPool)
            {
                Source.ReturnObject(cell);
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
            return 1;
        }

        protected float DeleteItemAtStart()
        {
            return 0;
        }

        private Transform CreateCell()
        {
            GameObject cell = new GameObject("Cell", typeof(RectTransform));
            cell.transform.SetParent(content, false);
            return cell.transform;
        }

        private LoopScrollDataSource Source => dataSource ?? GetComponent<LoopScrollDataSource>();

        private bool CustomPool => Source?.CustomPool == true;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }

    public class LayoutGroup : UIBehaviour
    {
        [SerializeField] private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount
        }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Constraint constraint { get; set; }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect)
        {
            // Gives only the rect's sizeDelta.y here, whereas Unity computes it from the rect's
            // layout components.
            return rect.sizeDelta.y;
        }
    }
}
