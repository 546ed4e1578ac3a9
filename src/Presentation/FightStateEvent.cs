/*
 * Fight flow states: start, spawning, fades, waves, wins and losses, stage completion, restarts,
 * boss and skip requests; Started is the zero default.
 */
namespace DalleMex.Presentation{	public enum FightStateEvent
	{
		Started,
		BgSpawned,
		UnitsSpawned,
		FadedIn,
		WaveStarted,
		UnitsMovedToFightStartPositions,
		FightWon,
		FightLost,
		FightWonCompleted,
		FightLostCompleted,
		GoToNextRightWave,
		GoToNextLeftWave,
		LastWaveWon,
		LastWaveLost,
		StageWonCompleted,
		StageLostCompleted,
		FadedOut,
		StageRestartRequested,
		StageRestartCompleted,
		BossStageRequested,
		BossStageCompleted,
		SkipStageRequested,
		StageFinishedInstantly
	}
}
