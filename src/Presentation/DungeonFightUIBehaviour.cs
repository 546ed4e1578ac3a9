/*
 * A dungeon fight UI that adds nothing to FightUIBehaviour.
 */
namespace DalleMex.Presentation
{
    public class DungeonFightUIBehaviour : FightUIBehaviour
    {
    }
}
