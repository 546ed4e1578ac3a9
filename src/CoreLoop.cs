/// <summary>
/// Locations of the city screen; names are parsed from data, so they must match it.
/// </summary>
public enum CoreLoop
{
	None,
	Campaign,
	Heroes,
	Storage,
	Summon,
	Altar,
	Market,
	Blacksmith,
	ResetCampaign,
	FakeResetCampaign,
	Dungeon,
	Tower,
	Guild,
	IntroFight
}
