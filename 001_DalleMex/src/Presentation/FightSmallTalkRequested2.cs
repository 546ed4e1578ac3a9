namespace DalleMex.Presentation
{
	using Common;

	/// <summary>
	/// Same as FightSmallTalkRequested but the speaker is given by UnitView.
	/// </summary>
	public struct FightSmallTalkRequested2 : IEvent
	{
		public CoreLoop CoreLoop;
		public UnitView UnitView;
		public string Text;
		public float Duration;
	}
}
