/*
 * Run presets; None is first and is therefore the default value.
 */
namespace DalleMex.GameSettings{	public enum Preset
	{
		None,
		Local,
		Dev,
		Test,
		Prod,
		OfflineCampaign,
		OfflineCampaignVisualTest,
		FightTest,
		Bot,
		AnimationViewer,
	}
}
