/*
 * Opens the campaign help popup through the context's popup model when Open is called.
 */
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HelpComponent : FightComponentBehaviour
    {
        public void Open()
        {
            Context.PopupModel.OpenPopup<PopupProperties>(Popup.CampaignHelp);
        }
    }
}
