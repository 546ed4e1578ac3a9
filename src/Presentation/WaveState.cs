/*
 * Wave progress states; Unstarted comes first, so it is the zero default.
 */
namespace DalleMex.Presentation
{
	public enum WaveState
	{
		Unstarted,
		Next,
		Current,
		LastUnfinished,
		LastFinished,
		Finished
	}
}
