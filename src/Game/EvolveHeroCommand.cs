/*
 * Evolves a hero by one star, consuming currency and other heroes. The evolution definition for
 * the next star count sets the currency cost and the exact number of duplicate and source heroes
 * needed. Every check runs before anything changes, and any failed check returns an empty output.
 * After the checks pass, the currency is paid and each consumed hero is unequipped then removed.
 * The target hero evolves last.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct EvolveHeroCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public List<int> DuplicateInstIds;
        public List<int> SourceInstIds;
        public string GetCommandName()
        {
            return "hero:evolve";
        }
    }
    
    public class EvolveHeroCommandOutputData : CommandOutputData
    {
        public EvolveHeroCommandOutputData()
        {
        }
    }

    public class EvolveHeroCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            EvolveHeroCommandInputData evolveHeroCommandInputData = (EvolveHeroCommandInputData) actionData;
            EvolveHeroCommandOutputData commandOutputData = new EvolveHeroCommandOutputData();
            IHeroDataReadOnly heroData = gameContext.HeroModel.GetHero(evolveHeroCommandInputData.HeroInstId, true);
            int heroStars = heroData.GetStars();
            // The definition is looked up for the star count the hero will reach. For example, a
            // 3-star hero uses the entry for 4 stars.
            HeroEvolvingData heroEvolvingData = gameContext.DefinitionsModel.HeroEvolvingDefModel
                .GetDefinitionByStars(heroStars + 1, true);
            
            // The definition's currency_id is translated into the price model's own id before the
            // Price is built.
            int currencyId = gameContext.PriceModel.GetPriceDefId(PriceType.Currencies, heroEvolvingData.currency_id);
            Price price = new Price()
            {
                Type = PriceType.Currencies,
                Id = currencyId,
                Amount = heroEvolvingData.currency_amount
            };

            if (!gameContext.PriceModel.CheckAmount(price))
            {
                return commandOutputData;
            }

            if (!gameContext.HeroModel.CanEvolve(evolveHeroCommandInputData.HeroInstId))
            {
                return commandOutputData;
            }

            // The counts must match exactly. With duplicates = 2 and amount = 1, the input needs
            // exactly two DuplicateInstIds and one SourceInstIds, and both lists must be non-null.
            if (evolveHeroCommandInputData.DuplicateInstIds.Count != heroEvolvingData.duplicates
                || evolveHeroCommandInputData.SourceInstIds.Count != heroEvolvingData.amount)
            {
                return commandOutputData;
            }

            // Payment comes after all checks, so a rejected evolve leaves currency and heroes
            // untouched.
            gameContext.PriceModel.Pay(price);

            foreach (var duplicateId in evolveHeroCommandInputData.DuplicateInstIds)
            {
                // Each consumed hero is unequipped before removal, while its instance can still be
                // found.
                gameContext.HeroModel.UnequipAll(duplicateId);
                gameContext.HeroModel.RemoveHero(duplicateId);
            }

            foreach (var sourceId in evolveHeroCommandInputData.SourceInstIds)
            {
                gameContext.HeroModel.UnequipAll(sourceId);
                gameContext.HeroModel.RemoveHero(sourceId);
            }
            
            gameContext.HeroModel.EvolveHero(evolveHeroCommandInputData.HeroInstId);

            return commandOutputData;
        }

    }
}
