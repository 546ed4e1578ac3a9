/*
 * Shows a hint as flying text at the slot's viewport position when the slot is clicked.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class AltarSlotBehaviour : Behaviour
    {
        public void OnSlotClicked()
        {
            Context.FlyingUITexts.ShowFlyingText("FlyingUIText", "Choose Agents to Retire.", GetViewportPosition());
        }
    }
}
