/*
 * Removes a hero and grants its disassembly rewards. The rewards are computed first, while the
 * hero still exists. Then the rewards are granted, the hero's equipment is removed, and finally
 * the hero itself is removed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct DisassembleHeroCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public string GetCommandName()
        {
            return "hero:disassemble";
        }
    }
    
    public class DisassembleHeroCommandOutputData : CommandOutputData
    {
        public DisassembleHeroCommandOutputData()
        {
        }
    }
    
    public class DisassembleHeroCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            DisassembleHeroCommandInputData disassembleHeroCommandInputData = (DisassembleHeroCommandInputData)actionData;
            DisassembleHeroCommandOutputData commandOutputData = new DisassembleHeroCommandOutputData();

            // This must run before RemoveHero, since it looks the hero up by its instance id.
            List<Reward> rewards = gameContext.HeroModel.GetDissasembleRewards(disassembleHeroCommandInputData.HeroInstId);
            
            gameContext.RewardsModel.Add(rewards, 1);
            // Unequipping happens before removal, while the hero instance can still be found.
            gameContext.HeroModel.UnequipAll(disassembleHeroCommandInputData.HeroInstId);
            gameContext.HeroModel.RemoveHero(disassembleHeroCommandInputData.HeroInstId);
            
            return commandOutputData;
        }
    }
}
