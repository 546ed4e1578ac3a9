/*
 * Nineteen tutorial trigger kinds covering game start, loop and popup steps, fight results, squad
 * and hero changes, clicks and level-ups.
 */
namespace DalleMex.Game
{
	public enum TutorialTrigger
	{
		CustomAction,
		NewGameStart,
		GameStart,
		LoopOpened,
		LoopClose,
		LoopClosed,
		PopupOpen,
		PopupOpened,
		PopupClose,
		PopupClosed,
		FightWaveWon,
		FightStageWon,
		FightStageLost,
		FightBossHpBelow,
		HeroAddedToSquad,
		HeroRemovedFromSquad,
		HeroLeveledUp,
		ButtonClicked,
		PlayerLevelUp
	}
}
