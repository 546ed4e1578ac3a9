/*
 * Holds one tower stage's display text, enemy squad, chest state and list positions.
 */
namespace DalleMex.Presentation
{
    public class TowerStageData
    {
        public int DefinitionId;
        public string Caption;
        public string Power;
        public FightSquad Enemy;
        public TowerButton.State State;
        public int ScrollIndex;
        public int OrderIndex;
    }
}
