/*
 * Two event structs, each pairing a string Id with either an Animator or a Sprite.
 */
using UnityEngine;

namespace DalleMex.Common
{
	public struct OnAnimatorReadyEvent : IEvent
	{
		public string Id;
		public Animator Animator;
	}

	public struct OnSpriteReadyEvent : IEvent
	{
		public string Id;
		public Sprite Sprite;
	}
}
