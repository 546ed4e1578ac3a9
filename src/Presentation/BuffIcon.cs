using DalleMex.FightCore;
using DalleMex.Game;
using TMPro;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Pooled icon of one buff on a unit bar, with the number of its stacks; a single stack shows
    /// no number.
    /// </summary>
    public class BuffIcon : Behaviour
    {
        public Image Icon;
        public TextMeshProUGUI StackText;

        public int StackCount { get; private set; }

        public void SetBuff(Buff buff)
        {
            BuffDefData def = GameContext.DefinitionsModel.BuffsDefModel.GetDefinition(buff.Id, false);
            Icon.sprite = AssetModel.GetSpriteBlocking(def.icon);
            StackCount = 1;
            DrawStackCount();
        }

        public void IncremenetStackCount()
        {
            StackCount++;
            DrawStackCount();
        }

        public void DecremenetStackCount()
        {
            StackCount--;
            DrawStackCount();
        }

        private void DrawStackCount()
        {
            StackText.text = StackCount > 1 ? StackCount.ToString() : string.Empty;
        }
    }
}
