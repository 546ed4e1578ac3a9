/*
 * Moves this object vertically by the followed transform's horizontal local position times Depth,
 * measured from its starting local position.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
	public class CityParallaxY : MonoBehaviour
	{
		public Transform Follow;
		public float Depth;
		private Vector3 _basePosition;

		void Start()
		{
			_basePosition = transform.localPosition;
		}

		void Update()
		{
			var pos = _basePosition;
			pos.y += Follow.localPosition.x * Depth;
			transform.localPosition = pos;
		}
	}
}
