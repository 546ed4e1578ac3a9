/*
 * Serializable result of an offline run, holding the current stage, the highest stage and the win
 * count for each stage.
 */
using System.Collections.Generic;

namespace DalleMex.Server
{
    [System.Serializable]
    public class OfflineProgressOutput
    {
        public int ActualStage;
        public int MaxStagePerFight;
        public List<StageData> Stages;

        public void AddWin(int stageId)
        {
            // Searches the list by stage. A matching entry gains a win; otherwise a new entry
            // starts at 1, so calling AddWin(5) twice gives one entry with 2 wins.
            foreach (var data in Stages)
            {
                if (data.Stage == stageId)
                {
                    data.Wins = data.Wins + 1;
                    return;
                }
            }
            
            Stages.Add(new StageData
            {
                Stage = stageId,
                Wins = 1
            });
        }
    }

    [System.Serializable]
    public class StageData
    {
        public int Stage;
        public int Wins;
    }
}
