/*
 * Runs a free gacha summon. The gacha definition id is turned into the Gacha enum, and the gachas
 * model decides whether a free summon is available. When it is, one hero is rolled and the free
 * use is recorded only after a successful roll. The hero is then added. The output's status tells
 * the caller whether a hero was granted.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    public struct FreeGachaSummonCommandInputData : ICommandInputData
    {
        public int GachaDefId;
        public string GetCommandName()
        {
            return "gacha:summon_free";
        }
    }
    
    public class FreeGachaSummonCommandOutputData : CommandOutputData
    {
        public FreeGachaSummonCommandOutputData()
        {
        }
        /// <summary>
        /// This becomes true only after a hero has been added. Every other path leaves it false.
        /// </summary>
        public bool status = false;
    }

    public class FreeGachaSummonCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            FreeGachaSummonCommandInputData freeGachaSummonCommandInputData = (FreeGachaSummonCommandInputData)actionData;
            FreeGachaSummonCommandOutputData commandOutputData = new FreeGachaSummonCommandOutputData();

            GachaDefData gachaDefData = gameContext.DefinitionsModel.GachaDefModel.GetDefinition(freeGachaSummonCommandInputData.GachaDefId, false, true);
            Gacha gacha = FightUtils.ToEnum<Gacha>(gachaDefData.id);

            commandOutputData.status = false;

            if (gameContext.GachasModel.CheckFreeGacha(gacha))
            {
                HeroDefData randomHero = gameContext.GachasModel.GetRandomHero(gacha);
                // Returning here, before OnFreeGachaUsed, leaves the free summon unspent when the
                // roll yields no hero.
                if (randomHero == null)
                {
                    return commandOutputData;
                }
                gameContext.GachasModel.OnFreeGachaUsed(gacha);
                List<int> newHeroes = new List<int>();
                newHeroes.Add(randomHero.def_id);

                // AddNewHeroes takes a list of definition ids, so the single hero is wrapped in a
                // one-element list.
                gameContext.HeroModel.AddNewHeroes(newHeroes);

                commandOutputData.status = true;
            }

            return commandOutputData;
        }
    }
}
