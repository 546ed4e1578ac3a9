/*
 * Sets up a new player's state from a start definition. SetStartDataCommand loads the definition
 * by StartDefId, saves the main context's device store and resets the instance-id session. It then
 * fills resources, heroes, campaign squad and stage, dungeon stages, player settings, weapons,
 * items, tutorial groups and starting icons. Finally it records the start and player ids, resets
 * the session count and saves the session. Campaign must run after Heroes because it builds the
 * squad from the heroes already in PlayerHeroes.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public struct SetStartDataInput : ICommandInputData
    {
        public int StartDefId;

        public string GetCommandName()
        {
          return "player:set_start_data";
        }
    }

    public class SetStartDataOutput : CommandOutputData
    {
    }

    public class SetStartDataCommand : GameCommand
    {
        public SetStartDataCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (SetStartDataInput)actionData;
            var outputData = new SetStartDataOutput();
            var data = gameContext.DefinitionsModel.StartDefModel.GetDefinition(inputData.StartDefId, false, true);
            var mainContext = gameContext.CommonApplication.GetContext<MainContext>();
            mainContext.AppModelsDeviceStore.SaveToLocalStore();

            // Called before any currency, hero, weapon or item is added below.
            gameContext.InstanceIdModel.OnResetSession();
            Resources(gameContext, data);
            Heroes(gameContext, data);
            Campaign(gameContext, data);
            Dungeon(gameContext);
            Player(gameContext, data);
            Weapons(gameContext, data);
            Items(gameContext, data);
            Tutorial(gameContext, data);
            PlayerIcons(gameContext);
            gameContext.PlayerModel.SetStartId(data.def_id);
            // The player id is copied from the session, which is then saved after every change
            // above.
            gameContext.PlayerModel.SetPlayerId(gameContext.Session.playerId);
            gameContext.PlayerModel.ResetSessionCount();
            gameContext.Session.Save();

            return outputData;
        }

        private void PlayerIcons(GameContext gameContext)
        {
            var icons = gameContext.DefinitionsModel.PlayerIconsDefModel.GetDefinitions();
            foreach (var icon in icons)
            {
                // Only icons whose unlocked_by_level is 1 are granted; icons with any other unlock
                // level are not added here.
                if (icon.unlocked_by_level == 1)
                {
                    gameContext.PlayerIconsModel.AddIcon(icon.DefId);
                }
            }
        }

        private void Tutorial(GameContext gameContext, StartDefData startDefData)
        {
            foreach (string tutorial in startDefData.Tutorials)
            {
                gameContext.TutorialModel.SetGroupEnabled(tutorial);
            }
        }

        private void Dungeon(GameContext gameContext)
        {
            // Each of the five element dungeons starts at max stage 1.
            gameContext.DungeonModel.SetMaxStage(ElementType.Fire, 1);
            gameContext.DungeonModel.SetMaxStage(ElementType.Water, 1);
            gameContext.DungeonModel.SetMaxStage(ElementType.Metal, 1);
            gameContext.DungeonModel.SetMaxStage(ElementType.Sun, 1);
            gameContext.DungeonModel.SetMaxStage(ElementType.Moon, 1);
        }

        private static void Resources(GameContext gameContext, StartDefData startDefData)
        {
            // Currencies and CurrenciesAmounts are parallel lists matched by index, so
            // CurrenciesAmounts needs an entry for every index of Currencies.
            for (var i = 0; i < startDefData.Currencies.Count; i++)
            {
                gameContext.CurrencyModel.CurrencyAdd(startDefData.Currencies[i], startDefData.CurrenciesAmounts[i]);
            }
        }

        private static void Heroes(GameContext gameContext, StartDefData startDefData)
        {
            // Each hero name is resolved to its numeric def_id, and every hero gets the start
            // definition's hero_level.
            foreach (string hero in startDefData.Heroes)
            {
                var heroDefinition = gameContext.DefinitionsModel.HeroDefModel.GetDefinition(hero, false);
                gameContext.HeroModel.AddNewHero(heroDefinition.def_id, startDefData.hero_level);
            }

            // AddNewHero is called once per entry in each list, so a name listed in both Heroes
            // and HeroesInCampaign is passed twice.
            foreach (string hero in startDefData.HeroesInCampaign)
            {
                var heroDefinition = gameContext.DefinitionsModel.HeroDefModel.GetDefinition(hero, false);
                gameContext.HeroModel.AddNewHero(heroDefinition.def_id, startDefData.hero_level);
            }
        }

        private static void Campaign(GameContext gameContext, StartDefData startDefData)
        {
            // The array has one entry per basic Hero squad slot, and every entry is null until a
            // hero is placed.
            var basicSlots = gameContext.DefinitionsModel.CampaignDefModel.GetSquadSlots(SquadHeroType.Hero);
            var squadSlotsData = new SquadSlotData[basicSlots.Count];

            foreach (HeroData heroData in gameContext.HeroModel.PlayerHeroes)
            {
                // Only heroes the start data marks as campaign heroes are placed, in PlayerHeroes
                // order.
                if (startDefData.IsHeroInCampaign(heroData.DefId))
                {
                    int nextFreeSlot = GetNextFreeSlot(squadSlotsData, basicSlots);
                    if (nextFreeSlot != -1)
                    {
                        squadSlotsData[nextFreeSlot] = new SquadSlotData();
                        squadSlotsData[nextFreeSlot].HeroInstId = heroData.InstId;
                        // The slot stores the hero's instance id and the definition id of the
                        // basic slot at the same index.
                        squadSlotsData[nextFreeSlot].DefId = basicSlots[nextFreeSlot].Id;
                    }
                    else
                    {
                        // Once no enabled slot is left, the loop stops and any remaining campaign
                        // heroes stay unplaced.
                        break;
                    }
                }
            }

            // ApplySquad is skipped when the player has no heroes, but the campaign stage is still
            // set.
            if (gameContext.HeroModel.PlayerHeroes.Count > 0)
            {
                gameContext.CampaignModel.ApplySquad(squadSlotsData);
            }
            gameContext.CampaignModel.SetStage(startDefData.campaign_stage);
        }

        /// <summary>
        /// Returns the lowest index that is still null and whose slot is not Disabled, or -1 if
        /// there is none. With slots enabled, Disabled, enabled and slot 0 filled, it returns 2;
        /// once slot 2 is filled, it returns -1.
        /// </summary>
        private static int GetNextFreeSlot(SquadSlotData[] squadSlotsData, List<SquadSlotDefinition> basicSlots)
        {
            for (int i = 0; i < squadSlotsData.Length; i++)
            {
                if (squadSlotsData[i] == null && basicSlots[i].SquadSlotType != SquadSlotType.Disabled)
                {
                    return i;
                }
            }

            return -1;
        }

        private static void Player(GameContext gameContext, StartDefData startDefData)
        {
            gameContext.WeaponModel.SetWeaponsStorageCapacity(startDefData.weapons_storage_capacity);
            gameContext.HeroModel.SetHeroesStorageCapacity(startDefData.heroes_storage_capacity);
            gameContext.PlayerModel.SetLevel(startDefData.player_level);
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the name
            // suffix runs from 10000 to 99998.
            gameContext.PlayerModel.SetName("RandomPlayer" + UnityEngine.Random.Range(10000, 99999));

            var iconDef = gameContext.DefinitionsModel.PlayerIconsDefModel.GetDefinition(Constants.Instance.new_player_avatar, true);
            // The lookup result is checked for null; when it is null, the avatar is simply not
            // set.
            if (iconDef != null)
            {
                gameContext.PlayerModel.SetAvatarId(iconDef.id);
            }
        }

        private static void Weapons(GameContext gameContext, StartDefData startDefData)
        {
            foreach (string weapon in startDefData.Weapons)
            {
                int weaponDefId = gameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(weapon, false).def_id;
                // Each listed weapon is added once with the argument 1.
                gameContext.WeaponModel.AddNewWeapon(weaponDefId, 1);
            }
        }

        private static void Items(GameContext gameContext, StartDefData startDefData)
        {
            foreach (string item in startDefData.Items)
            {
                int itemDefId = gameContext.DefinitionsModel.ItemDefModel.GetDefinition(item, false).def_id;
                // Each entry adds one of that item, so an item listed twice ends with 2.
                gameContext.ItemModel.AddAmount(itemDefId, 1);
            }
        }
    }
}
