/*
 * Passes the transforms to follow on to every ParallaxLayer that GetComponentsInChildren finds
 * under this object, which by default skips inactive ones.
 */
using UnityEngine;

namespace DalleMex.Presentation {
    public class ParallaxBackground : MonoBehaviour
    {
        private void Start()
        {
        }

        public void SetCamera(Transform followX, Transform followY)
        {
            ParallaxLayer[] parallaxLayers = GetComponentsInChildren<ParallaxLayer>();
            for (var index = 0; index < parallaxLayers.Length; index++)
            {
                var parallaxLayer = parallaxLayers[index];
                parallaxLayer.FollowX = followX;
                parallaxLayer.FollowY = followY;
            }
        }
    }
}
