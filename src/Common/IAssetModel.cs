/*
 * Sprites and animators each get request, get and blocking-get calls, while materials have only
 * blocking-get; the event struct carries one asset id string.
 */
using System;
using UnityEngine;

namespace DalleMex.Common
{
	public struct AnimatorAssetRequestEvent : IEvent
	{
		public string AssetId;
	}

	public interface IAssetModel : IDisposable
	{
		void RequestSprite(string spriteId);
		Sprite GetSprite(string spriteId);
		Sprite GetSpriteBlocking(string spriteId);

		void RequestAnimator(string animatorId);
		Animator GetAnimator(string animatorId);
		Animator GetAnimatorBlocking(string animatorId);

		Material GetMaterialBlocking(string materialId);
	}
}
