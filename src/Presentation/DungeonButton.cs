/*
 * A dungeon map button that holds its stage definition and map order, set by
 * DungeonMapStripBehaviour. On click it publishes both as a DungeonButtonClicked event, which
 * DungeonBehaviour handles by opening the stage popup.
 */
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DalleMex.Presentation
{
    public class DungeonButton : Behaviour
    {
        [HideInInspector]
        public DungeonDefData Definition;
        [HideInInspector]
        public int Order;
        public Image Icon;
        public TextMeshProUGUI Text;

        public void OnClicked()
        {
            EventAggregator.Trigger(new DungeonButtonClicked
            {
                Definition = Definition,
                Order = Order
            });
        }

        public struct DungeonButtonClicked : IEvent
        {
            public DungeonDefData Definition;
            public int Order;
        }
    }
}
