/*
 * Pooled reward icon; any Unity Component that implements it already satisfies the lowercase
 * gameObject member.
 */
namespace DalleMex.Presentation
{
	using UnityEngine;

	public interface IRewardIcon
	{
		GameObject gameObject { get; }

		void ReturnToPool();
	}
}
