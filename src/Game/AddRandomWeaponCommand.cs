/*
 * Adds one randomly chosen weapon definition to the player's weapons. The input carries nothing
 * but its command name, and the output is always empty.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct AddRandomWeaponCommandInputData : ICommandInputData
    {
        public string GetCommandName()
        {
            return "weapons:add_random";
        }
    }

    public class AddRandomWeaponCommandOutputData : CommandOutputData
    {
    }

    public class AddRandomWeaponCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            AddRandomWeaponCommandOutputData cod = new AddRandomWeaponCommandOutputData();
            List<WeaponDefData> defs = gameContext.DefinitionsModel.WeaponsDefModel.GetDefinitionsWithoutDefault();

            // The integer Range excludes its upper bound, so with 3 definitions the index is 0, 1
            // or 2; the list needs at least one entry.
            int randomIndex = UnityEngine.Random.Range(0, defs.Count);
            WeaponDefData data = defs[randomIndex];
            gameContext.WeaponModel.AddNewWeapon(data.def_id, 1);

            return cod;
        }
    }
}
