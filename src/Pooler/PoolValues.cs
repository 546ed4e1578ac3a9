using UnityEngine;

namespace DalleMex.Pooler
{
    /// <summary>
    /// A returned object and the position it had before it was hidden.
    /// </summary>
    public class PoolValues
    {
        public Object Instance;
        public Vector3 Position;
    }
}
