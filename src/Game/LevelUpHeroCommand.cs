/*
 * Levels up a hero for a price based on its current level. If the player cannot pay, an empty
 * output is returned and nothing changes. Otherwise the hero is leveled up and then the price is
 * paid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct LevelUpHeroCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public string GetCommandName()
        {
            return "hero:level_up";
        }
    }
    
    public class LevelUpHeroCommandOutputData : CommandOutputData
    {
        public LevelUpHeroCommandOutputData()
        {
        }
    }

    public class LevelUpHeroCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            LevelUpHeroCommandInputData levelUpHeroCommandInputData = (LevelUpHeroCommandInputData) actionData;
            LevelUpHeroCommandOutputData commandOutputData = new LevelUpHeroCommandOutputData();
            IHeroDataReadOnly heroData = gameContext.HeroModel.GetHero(levelUpHeroCommandInputData.HeroInstId, true);
            
            // The price is computed from the level before the change. For example, a level-5 hero
            // pays GetLevelUpPrice(5), and that same list is paid after LevelUpHero runs.
            List<Price> price = gameContext.HeroModel.GetLevelUpPrice(heroData.GetLevel());
            if (!gameContext.PriceModel.CheckAmount(price))
            {
                return commandOutputData;
            }
            
            gameContext.HeroModel.LevelUpHero(levelUpHeroCommandInputData.HeroInstId);
            gameContext.PriceModel.Pay(price);
            return commandOutputData;
        }
    }
}
