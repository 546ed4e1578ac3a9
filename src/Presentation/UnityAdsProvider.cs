/*
 * Shows Unity Ads rewarded videos and reports each stage both to the caller's callback and to
 * VideoAdEvent, tagged with the caller's placement. The callback and placement are kept in fields,
 * so HandleShowResult can use them when the ads SDK calls it through ShowOptions. Each new call
 * replaces them. With EnabledSkipAds set, the SDK is not used at all.
 */
using System;
using DalleMex.GameSettings;
using UnityEngine.Advertisements;

namespace DalleMex.Presentation
{
	public class VideoAdEventArgs : EventArgs
	{
		public VideoAdStatus Status;
		public string Placement;
	}

	public class UnityAdsProvider : IAdsProvider
	{
		public event EventHandler<VideoAdEventArgs> VideoAdEvent;

		/// <summary>
		/// This SDK placement id is what is checked and shown; the caller's placement only labels
		/// the events.
		/// </summary>
		private const string RewardedVideo = "rewardedVideo";
		
		private OnRewardedVideoFinished _callback;
		
		private string _placement;

		private readonly GameSettings.GameSettings _gameSettings;
		
		public UnityAdsProvider(GameSettings.GameSettings settings)
		{
			_gameSettings = settings;
		}

		public void PlayRewardedVideo(OnRewardedVideoFinished callback, string placement) {
			this._callback = callback;
			_placement = placement;

			VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.Requested, Placement = _placement });
			
			// On this path the callback receives Skipped through HandleShowResult and then
			// Finished. VideoAdEvent reports Requested, then Skipped.
			if (_gameSettings.EnabledSkipAds) {
				HandleShowResult(ShowResult.Skipped);
				_callback(VideoAdStatus.Finished);
				return;
			}

			if (Advertisement.IsReady(RewardedVideo)) {
				VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.Started, Placement = _placement });
				var options = new ShowOptions {resultCallback = HandleShowResult};
				Advertisement.Show(RewardedVideo, options);
			} else {
				Log.Warning("Rewarded video not yet ready");
				_callback(VideoAdStatus.NotAvailable);
				VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.NotAvailable, Placement = _placement });
			}
		}

		private void HandleShowResult(ShowResult result) {
			// Each SDK result maps to the VideoAdStatus of the same name, and any other value maps
			// to Unknown.
			switch (result) {
				case ShowResult.Finished:
					_callback(VideoAdStatus.Finished);
					VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.Finished, Placement = _placement });
					break;
				case ShowResult.Skipped:
					_callback(VideoAdStatus.Skipped);
					VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.Skipped, Placement = _placement });
					Log.Warning("The ad was skipped before reaching the end, result: " + result);
					break;
				case ShowResult.Failed:
					_callback(VideoAdStatus.Failed);
					VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.Failed, Placement = _placement });
					Log.Warning("The ad failed to be shown, result: " + result);
					break;
				default:
					_callback(VideoAdStatus.Unknown);
					VideoAdEvent?.Invoke(this, new VideoAdEventArgs { Status = VideoAdStatus.Unknown, Placement = _placement });
					Log.Warning("Unused video ad result: " + result);
					break;
			}
		}

	}
}
