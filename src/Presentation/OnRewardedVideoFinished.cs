/*
 * Callback type for rewarded video results, taking a VideoAdStatus argument.
 */
namespace DalleMex.Presentation
{
	public delegate void OnRewardedVideoFinished(VideoAdStatus status);
}
