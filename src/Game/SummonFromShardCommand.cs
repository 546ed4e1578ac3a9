/*
 * Turns a player's shards of one definition into heroes or weapons. The command loads the shard
 * definition and checks that the matching hero or weapon storage has room for Amount items. It
 * then checks that the shard balance covers the definition amount times Amount, creates the items,
 * and deducts the shards only after creation reports success. The output data carries no fields,
 * so the result shows only in the models' state.
 */
using System.Collections.Generic;
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Game
{
    public struct SummonFromShardCommandInputData : ICommandInputData
    {
        public int ShardDefId;
        public int Amount;

        public string GetCommandName()
        {
          return "shard:summon";
        }
    }

    public class SummonFromShardCommandOutputData : CommandOutputData
    {
    }

    public class SummonFromShardCommand : GameCommand
    {
        public SummonFromShardCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (SummonFromShardCommandInputData)actionData;
            var commandOutputData = new SummonFromShardCommandOutputData();
            var shardDefinition = gameContext.DefinitionsModel.ShardsDefModel.GetDefinition(commandInputData.ShardDefId, false, true);

            // Stays false for any shard type other than Hero or Weapon, so such shards are neither
            // converted nor spent.
            bool isEnoughStorageCapacity = false;
            switch (shardDefinition.type.ToEnum<ShardType>())
            {
                case ShardType.Hero:
                    isEnoughStorageCapacity = gameContext.HeroModel.IsEnoughStorageCapacity(commandInputData.Amount);
                    break;
                case ShardType.Weapon:
                    isEnoughStorageCapacity = gameContext.WeaponModel.IsEnoughStorageCapacity(commandInputData.Amount);
                    break;
            }

            if (isEnoughStorageCapacity)
            {
                // For example, a definition amount of 10 and an Amount of 3 require 30 shards, and
                // a balance of 29 does nothing.
                long requiredShardAmount = shardDefinition.amount * commandInputData.Amount;
                long shardsAmountInCatalog = gameContext.ShardModel.GetShardAmount(commandInputData.ShardDefId);

                if (requiredShardAmount <= shardsAmountInCatalog)
                {
                    bool isSuccessData = AddObjects(gameContext, shardDefinition, commandInputData.Amount);

                    if (isSuccessData)
                    {
                        // Passing the negated requirement to AddAmount is what subtracts the
                        // shards.
                        gameContext.ShardModel.AddAmount(commandInputData.ShardDefId, -requiredShardAmount);
                    }
                }
            }

            return commandOutputData;
        }

        private bool AddObjects(GameContext gameContext, ShardDefData shardDefinition, long amount)
        {
            var newHeroes = new List<int>();
            // Enum.Parse throws if the type string is not a ShardType name.
            var shardType = (ShardType)System.Enum.Parse(typeof(ShardType), shardDefinition.type);

            // Runs amount times, so an amount of zero or less creates nothing and still returns
            // true.
            for (int i = 1; i <= amount; i++)
            {
                switch (shardType)
                {
                    case ShardType.Hero:
                        // Heroes are collected and added in one batch after the loop, while
                        // weapons are added one at a time.
                        newHeroes.Add(gameContext.ShardModel.GenerateHeroFromShard(shardDefinition));
                        break;
                    case ShardType.Weapon:
                        gameContext.WeaponModel.AddNewWeaponFromShard(shardDefinition);
                        break;
                }
            }

            switch (shardType)
            {
                case ShardType.Hero:
                    // On a mismatch no heroes are added, and returning false keeps the caller from
                    // deducting shards.
                    if (newHeroes.Count != amount)
                    {
                        Log.Error("Invalid shard definition: " + shardDefinition.Id);
                        return false;
                    }

                    gameContext.HeroModel.AddNewHeroes(newHeroes);
                    break;
                case ShardType.Weapon:
                    break;
            }

            return true;
        }
    }
}
