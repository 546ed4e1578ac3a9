/*
 * Holds, as public fields, the view-side state of a stage's fights: stage and background ids,
 * fight position, the two teams, wave counters and totals, boss flags, seed, time scale and the
 * precomputed FightDatas list. Reset returns most of it to a fresh-stage state, and GetDebugInfo
 * formats it for logs.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class FightViewDataProvider
    {
        public string CurrentStageId;
        
        public bool LastWaveWon;
        public bool LastStageFinished;
        public bool LastStageWon;

        public string FightsOffsetId;
        public int CurrentFightPositionIndex;
        public bool IsFightSimulationPaused;
        public bool CurrentFightLeftSideWon;
        
        public string BackgroundId;
        public FightTeam LeftFightTeam;
        public FightTeam RightFightTeam;
        /// <summary>
        /// Starts true; Reset leaves this field, FightSeed, LastStageFinished and LastStageWon
        /// unchanged.
        /// </summary>
        public bool FightSeedIsRandom = true;

        public int CurrentWaveLeft;
        public int CurrentWaveRight;
        public int TotalWavesLeft;
        public int TotalWavesRight;

        public List<FightData> FightDatas = new List<FightData>();

        public bool IsBossStage;
        public bool IsBossWave;

        public int FightSeed;
        
        public float TimeScale;

        public FightViewDataProvider()
        {
        }

        /// <summary>
        /// The list is cleared in place rather than replaced, so any holder of the FightDatas
        /// reference sees it emptied. TimeScale returns to normal speed 1.
        /// </summary>
        public void Reset()
        {
            CurrentStageId = string.Empty;

            LastWaveWon = false;
            
            FightsOffsetId = string.Empty;
            CurrentFightPositionIndex = 0;
            IsFightSimulationPaused = false;
            CurrentFightLeftSideWon = false;

            BackgroundId = string.Empty;
            LeftFightTeam = null;
            RightFightTeam = null;

            CurrentWaveLeft = 0;
            CurrentWaveRight = 0;

            TotalWavesLeft = 0;
            TotalWavesRight = 0;

            IsBossStage = false;
            IsBossWave = false;

            FightDatas.Clear();
            
            TimeScale = 1f;
        }
        
        public string GetDebugInfo()
        {
            return
                $" [FightData: CurrentStageId {CurrentStageId}, BackgroundId {BackgroundId}, CurrentWaveLeft {CurrentWaveLeft}, CurrentWaveRight {CurrentWaveRight}, IsBossStage {IsBossStage}, IsBossWave {IsBossWave}, FightSeed {FightSeed}, CurrentFightLeftSideWon {CurrentFightLeftSideWon}, LastWaveWon {LastWaveWon}, LastWaveWon {LastWaveWon}, FightsOffsetId {FightsOffsetId}, FightDatas {FightDatas.Count}, TimeScale {TimeScale}] ";
        }
    }
}
