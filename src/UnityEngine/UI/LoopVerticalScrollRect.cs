/*
 * Specializes LoopScrollRect for vertical scrolling. Sizes are measured on the y axis, and
 * UpdateItems keeps the content only a little larger than the viewport by creating or removing
 * items at either edge. Because Unity's y grows upward, the content's start is its top (max.y) and
 * its end is its bottom (min.y); Awake sets directionSign to -1. Each edge has separate add and
 * remove trigger lines, so an item just added does not immediately qualify for removal.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
                [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
                [DisallowMultipleComponent]
                public class LoopVerticalScrollRect : LoopScrollRect
                {
                                /// <summary>
                                /// Item extent along the scroll axis, including spacing. It uses
                                /// the grid's cell height when the content has a GridLayoutGroup,
                                /// otherwise the item's preferred layout height. Example: spacing
                                /// 10 and cell height 80 give 90.
                                /// </summary>
                                protected override float GetSize(RectTransform item)
                                {
                                                float size = contentSpacing;
                                                if (m_GridLayout != null)
                                                {
                                                                size += m_GridLayout.cellSize.y;
                                                }
                                                else
                                                {
                                                                size += LayoutUtility.GetPreferredHeight(item);
                                                }

                                                return size;
                                }

                                protected override float GetDimension(Vector2 vector)
                                {
                                                return vector.y;
                                }

                                protected override Vector2 GetVector(float value)
                                {
                                                return new Vector2(0, value);
                                }

                                protected override void Awake()
                                {
                                                base.Awake();

                                                directionSign = -1;
                                                // Only the FixedColumnCount grid constraint is
                                                // supported. Any other constraint only logs an
                                                // error, and Awake still completes.
                                                GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
                                                if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
                                                {
                                                                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
                                                }
                                }

                                /// <summary>
                                /// Returns true when any item was added or removed. At the bottom
                                /// edge, items are added while the view's bottom is below
                                /// contentBounds.min.y + threshold and removed while it is above
                                /// min.y + 2 × threshold. At the top edge, items are added while
                                /// the view's top is above contentBounds.max.y and removed while it
                                /// is below max.y − threshold. The gaps between these lines stop an
                                /// item from toggling every frame. Each loop stops early when an
                                /// edge call returns 0 or less.
                                /// </summary>
                                protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
                                {
                                                bool changed = false;
                                                if (viewBounds.min.y < contentBounds.min.y + threshold)
                                                {
                                                                //Add First(At End)
                                                                float size = NewItemAtEnd();
                                                                float totalSize = size;
                                                                // The bounds are not refreshed inside the loop, so
                                                                // the added sizes are subtracted instead. Example:
                                                                // threshold 100, content bottom 0, view bottom 50,
                                                                // 40-unit items. After the first add, 50 < 60 holds,
                                                                // so a second item is added; at a total of 80 the
                                                                // test 50 < 20 fails, leaving two new items.
                                                                while (size > 0 && viewBounds.min.y < contentBounds.min.y + threshold - totalSize)
                                                                {
                                                                                size = NewItemAtEnd();
                                                                                totalSize += size;
                                                                }
                                                                if (totalSize > 0)
                                                                                changed = true;
                                                }
                                                else if (viewBounds.min.y > contentBounds.min.y + threshold * 2)
                                                {
                                                                //Remove First(At End)
                                                                float size = DeleteItemAtEnd();
                                                                float totalSize = size;
                                                                // Example: threshold 100, content bottom 0, view
                                                                // bottom 250, 30-unit items. After the first
                                                                // removal, 250 > 230 removes a second; at a total of
                                                                // 60 the test 250 > 260 fails.
                                                                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold * 2 + totalSize)
                                                                {
                                                                                size = DeleteItemAtEnd();
                                                                                totalSize += size;
                                                                }
                                                                if (totalSize > 0)
                                                                                changed = true;
                                                }

                                                // The top edge adds with no threshold margin, as
                                                // soon as the view's top rises past the content's
                                                // top.
                                                if (viewBounds.max.y > contentBounds.max.y)
                                                {
                                                                //Add Last(at start)
                                                                float size = NewItemAtStart();
                                                                float totalSize = size;
                                                                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
                                                                {
                                                                                size = NewItemAtStart();
                                                                                totalSize += size;
                                                                }
                                                                if (totalSize > 0)
                                                                                changed = true;
                                                }
                                                else if (viewBounds.max.y < contentBounds.max.y - threshold)
                                                {
                                                                //Remove Last(at start)
                                                                float size = DeleteItemAtStart();
                                                                float totalSize = size;
                                                                // Mirrors the bottom removal: items keep being
                                                                // removed while the view's top stays more than
                                                                // threshold plus the size already removed below the
                                                                // content's top.
                                                                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
                                                                {
                                                                                size = DeleteItemAtStart();
                                                                                totalSize += size;
                                                                }
                                                                if (totalSize > 0)
                                                                                changed = true;
                                                }
                                                return changed;
                                }
                }
}
