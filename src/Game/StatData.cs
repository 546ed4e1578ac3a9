/*
 * Value type pairing a stat definition with its numeric value and a percentage flag.
 */
namespace DalleMex.Game
{
	public struct StatData
	{
		public StatDefData Definition;
		public double Value;
		public bool IsPercentage;
	}
}
