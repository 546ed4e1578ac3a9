using UnityEngine;

namespace DalleMex.Presentation
{
	/// <summary>
	/// Shifts this layer by the followed transform's local offset scaled by Depth; with Depth 0.5,
	/// a follow at (10, 4) moves the layer by (5, 2).
	/// </summary>
	public class CityParallax : MonoBehaviour
	{
		public Transform Follow;
		public float Depth;

		private Vector3 _basePosition;

		// Use this for initialization
		void Start ()
		{
			// Captured once, so later offsets are always measured from the starting position, not
			// accumulated.
			_basePosition = transform.localPosition;
		}

		// Update is called once per frame
		void Update ()
		{
			var pos = _basePosition;
			pos.x += Follow.localPosition.x * Depth;
			pos.y += Follow.localPosition.y * Depth;
			transform.localPosition = pos;
		}
	}
}
