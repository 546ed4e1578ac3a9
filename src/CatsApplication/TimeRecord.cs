/*
 * Plain timing record pairing a LoadAction and a LoadStep with an order number, float times and
 * status flags.
 */
namespace DalleMex.CatsApplication
{
	public struct TimeRecord
	{
		public LoadAction Action;
		public LoadStep Step;

		public int Order;

		public bool IsFinal;

		public float StartTime;
		public float StepTime;
		public float TotalTime;

		public bool Stopped;
		public bool Tracked;
	}
}
