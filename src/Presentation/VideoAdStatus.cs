/*
 * Video ad statuses with explicit values 0 to 6; Unknown is the default.
 */
namespace DalleMex.Presentation
{
	public enum VideoAdStatus
	{
		Unknown = 0,
		Requested = 1,
		Started = 2,
		Finished = 3,
		Skipped = 4,
		Failed = 5,
		NotAvailable = 6,
	}
}
