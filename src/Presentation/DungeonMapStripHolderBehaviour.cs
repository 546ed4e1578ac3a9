/*
 * A pooled scroll cell that holds a stage strip. SetData acquires a strip from the strip pool
 * keyed by the definition's prefab_id, parents it with a reset local transform, and passes the
 * data on. When the holder goes back to its pool, the strip is unparented and returned.
 */
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class DungeonMapStripHolderBehaviour : Behaviour, IPoolState
    {
        private DungeonMapButtonData _data;
        private DungeonMapStripBehaviour _content;

        public void SetData(DungeonMapButtonData data)
        {
            _data = data;
            // The pool key is the stage's prefab_id, so stages can use different strip prefabs.
            _content = this.PresentationContext.Pools.DungeonMapStripPool.Acquire(_data.Definition.prefab_id);
            _content.transform.SetParent(transform);
            _content.transform.localRotation = Quaternion.identity;
            _content.transform.localPosition = Vector2.zero;
            _content.transform.localScale = Vector3.one;
            _content.gameObject.SetActive(true);

            _content.SetData(data);
        }

        public void OnAcquiredPooler()
        {
        }

        public void OnReturnedPooler()
        {
            // A holder that never received data has no strip to give back. Clearing _content keeps
            // a later return from handing the same strip back twice.
            if (_content != null)
            {
                _content.transform.SetParent(null);
                this.PresentationContext.Pools.DungeonMapStripPool.Return(_content);
                _content = null;
            }
        }
    }
}
