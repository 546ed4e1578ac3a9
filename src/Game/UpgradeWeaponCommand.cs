/*
 * Fuses weapons into a target weapon. Each fused weapon is removed and its xp is added to the
 * target's, and then the target's level and xp are set from that total.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UpgradeWeaponCommandInputData : ICommandInputData
    {
        public int WeaponInstId;
        public List<int> WeaponInstIds;
        /// <summary>
        /// Weapons is not serialized to JSON; only the ids are. Execution reads Weapons, not
        /// WeaponInstIds, so Weapons must be filled locally.
        /// </summary>
        [JsonIgnore]
        public List<IWeaponDataReadOnly> Weapons;

        public string GetCommandName()
        {
            return "weapon:upgrade";
        }
    }

    public class UpgradeWeaponCommandOutputData : CommandOutputData
    {

    }

    public class UpgradeWeaponCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            UpgradeWeaponCommandInputData commandInputData = (UpgradeWeaponCommandInputData) actionData;
            // Stays null when the target weapon is not found, so callers get null instead of an
            // output object.
            UpgradeWeaponCommandOutputData commandOutputData = null;
            
            WeaponData weaponData = gameContext.WeaponModel.GetWeaponById(commandInputData.WeaponInstId);
            if (!weaponData.IsEmpty())
            {
                commandOutputData = new UpgradeWeaponCommandOutputData();
                
                long xp = weaponData.Xp;
                foreach (WeaponData wd in commandInputData.Weapons)
                {
                    // Example: a target at 100 xp, fused with two weapons that each have XpForFuse
                    // 50 and Xp 10, gives 100 + 60 + 60 = 220.
                    xp += wd.XpForFuse + wd.Xp;
                    gameContext.WeaponModel.RemoveWeapon(wd.InstId);
                }

                WeaponData.NextLevelData nextLevelData =
                    weaponData.GetNextLevelByXP(weaponData.GetLevel(), xp, gameContext.DefinitionsModel);
                
                gameContext.WeaponModel.LevelUpWeapon(commandInputData.WeaponInstId, nextLevelData.Level, nextLevelData.Exps);
            }

            return commandOutputData;
        }
    }
}
