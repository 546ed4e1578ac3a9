/*
 * Sets the object's world rotation to fixed Euler angles every frame, overriding any rotation
 * inherited from its parent.
 */
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DalleMex.Presentation
{
    public class AbsoluteRotation : MonoBehaviour
    {
        [Header("World rotation override")]
        public Vector3 Rotation;

        private void Update()
        {
            transform.eulerAngles = Rotation;
        }
    }
}
