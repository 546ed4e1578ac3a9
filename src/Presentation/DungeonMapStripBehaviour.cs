/*
 * Shows one map stage. SetData copies the stage's order and definition into its DungeonButton for
 * click events and loads the button icon synchronously.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class DungeonMapStripBehaviour : Behaviour
    {
        public DungeonButton DungeonButton;

        private DungeonMapButtonData _data;

        public void SetData(DungeonMapButtonData data)
        {
            _data = data;
            DungeonButton.Order = _data.Order;
            DungeonButton.Definition = _data.Definition;
            DungeonButton.Icon.sprite = AssetModel.GetSpriteBlocking(_data.Definition.icon);
        }
    }
}
