/*
 * Ad provider contract: plays a rewarded video for a placement with a callback, and exposes a
 * video ad event.
 */
namespace DalleMex.Presentation
{
	using System;

	public interface IAdsProvider
	{
		event EventHandler<VideoAdEventArgs> VideoAdEvent;

		void PlayRewardedVideo(OnRewardedVideoFinished callback, string placement);
	}
}
