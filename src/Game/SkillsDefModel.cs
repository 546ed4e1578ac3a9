/*
 * Supplies the icon of every loaded skill definition as an asset to preload.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class SkillsDefModel : DefModel<SkillsDefData, SkillDefData>
    {
        public override List<string> GetAssetsToPreload()
        {
            List<string> assetsToPreload = new List<string>();

            // One entry per skill, in table order; repeated or empty icon values are passed on as
            // they are.
            foreach (SkillDefData skillDef in _table.Skills)
            {
                assetsToPreload.Add(skillDef.icon);
            }

            return assetsToPreload;
        }
    }
}
