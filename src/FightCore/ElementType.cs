namespace DalleMex.FightCore
{
	/// <summary>
	/// This enum is separate from DalleMex.Game.ElementType, which has the same members.
	/// </summary>
	public enum ElementType
	{
		None,
		Water,
		Fire,
		Metal,
		Sun,
		Moon,
	}
}
