using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    /// <summary>
    /// The data side of a LoopScrollRect on the same object: the scroll asks it for each cell,
    /// and it hands the cell and its index to whoever draws the rows. Subclasses with CustomPool
    /// give and take the cell objects themselves.
    /// </summary>
    public class LoopScrollModel : MonoBehaviour, LoopScrollDataSource
    {
        public delegate void UpdateCellDelegate(Transform cell, int index);

        public event UpdateCellDelegate UpdateCellEvent;

        /// <summary>
        /// False leaves the cell objects to the scroll's own pool.
        /// </summary>
        public virtual bool CustomPool
        {
            get { return false; }
        }

        /// <summary>
        /// Asked only when CustomPool is true.
        /// </summary>
        public virtual GameObject GetObject(int index, Transform parent = null)
        {
            return null;
        }

        /// <summary>
        /// Asked only when CustomPool is true.
        /// </summary>
        public virtual void ReturnObject(Transform oldItem)
        {
        }

        /// <summary>
        /// Lets go of any cell objects kept for reuse.
        /// </summary>
        public virtual void ClearCells()
        {
        }

        public void ProvideData(Transform transform, int idx)
        {
            UpdateCellEvent?.Invoke(transform, idx);
        }
    }
}
