/*
 * Pairs a stage definition with its 1-based position on the dungeon map.
 */
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class DungeonMapButtonData
    {
        public DungeonDefData Definition;
        public int Order;
    }
}
