/*
 * Each frame, shifts this layer from its starting local position by the followed transforms' local
 * x and y times Depth. Depth 0 keeps the layer still, and 0.5 moves it half as far as the target.
 * An axis stays at its base value when its follow transform is null.
 */
using UnityEngine;

namespace DalleMex.Presentation {
    public class ParallaxLayer : MonoBehaviour
    {
        [HideInInspector]
        public Transform FollowX;
        [HideInInspector]
        public Transform FollowY;

        public float Depth;

        private Vector3 _basePosition;

        private void Start()
        {
            _basePosition = transform.localPosition;
        }

        private void Update()
        {
            Vector3 towardPosition = _basePosition;

            if (FollowX != null)
            {
                towardPosition.x += FollowX.localPosition.x * Depth;
            }
            
            if (FollowY != null)
            {
                towardPosition.y += FollowY.localPosition.y * Depth;
            }

            transform.localPosition = towardPosition;
        }
    }
}
