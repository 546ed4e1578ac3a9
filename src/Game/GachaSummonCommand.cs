/*
 * Runs a paid gacha summon of one or ten heroes. IsTen picks both the price and the number of
 * rolls. The price is checked once for the whole batch. All heroes are rolled before payment, and
 * a null roll aborts the summon without paying or adding anything. Only when every roll succeeds
 * is the price paid, the heroes added and status set to true.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Game
{
    public struct GachaSummonCommandInputData : ICommandInputData
    {
        public bool IsTen;
        public int GachaDefId;
        public string GetCommandName()
        {
            return "gacha:summon";
        }
    }
    
    public class GachaSummonCommandOutputData : CommandOutputData
    {
        public GachaSummonCommandOutputData()
        {
        }
        /// <summary>
        /// Status stays false on a failed price check or a null roll, and turns true only after
        /// payment and hero grant.
        /// </summary>
        public bool status = false;
    }

    public class GachaSummonCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            GachaSummonCommandInputData gachaSummonCommandInputData = (GachaSummonCommandInputData)actionData;
            GachaSummonCommandOutputData commandOutputData = new GachaSummonCommandOutputData();

            GachaDefData gachaDefData = gameContext.DefinitionsModel.GachaDefModel.GetDefinition(gachaSummonCommandInputData.GachaDefId, false, true);
            Gacha gacha = ExtensionMethods.ToEnum<Gacha>(gachaDefData.id);

            commandOutputData.status = false;
            Price price;
            // The ten-summon has its own price from the gachas model, not ten single prices.
            if (gachaSummonCommandInputData.IsTen)
            {
                price = gameContext.GachasModel.GetPriceForTenGacha(gacha);
            }
            else
            {
                price = gameContext.GachasModel.GetPriceForOneGacha(gacha);
            }

            if (gameContext.PriceModel.CheckAmount(price))
            {
                List<int> newHeroes = new List<int>();
                // The loop runs from 1 up to and including heroesCount, so it makes exactly 10 or
                // 1 rolls.
                int heroesCount = gachaSummonCommandInputData.IsTen ? 10 : 1;
                for (int i = 1; i <= heroesCount; ++i)
                {
                    HeroDefData randomHero = gameContext.GachasModel.GetRandomHero(gacha);
                    if (randomHero == null)
                    {
                        // Leaving here discards the partial list, so no heroes are added and
                        // nothing is paid.
                        return commandOutputData;
                    }
                    newHeroes.Add(randomHero.def_id);
                }

                gameContext.PriceModel.Pay(price);
                gameContext.HeroModel.AddNewHeroes(newHeroes);
                commandOutputData.status = true;
            }

            return commandOutputData;
        }
    }
}
