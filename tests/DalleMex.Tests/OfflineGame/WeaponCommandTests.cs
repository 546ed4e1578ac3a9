/*
 * Runs one rich offline game session through a chain of weapon, shard and gacha commands, checking
 * after each step that the models and the saved storage agree. Most steps take a snapshot, process
 * one command and compare against it. Each step depends on the state the earlier ones leave, so
 * the order must stay as it is. Exceptions raised while processing are collected and checked only
 * once, at the end.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class WeaponCommandTests
    {
        [Fact]
        public void WeaponsShardsAndGachaFillTheStorages()
        {
            using (var run = OfflineGameRun.Rich())
            {
                WeaponModel weapons = run.Game.WeaponModel;
                // Looks up the first owned weapon with that def id on every call, so it throws
                // once no such weapon remains.
                WeaponData Weapon(string defId) => weapons.PlayerWeapons.First(w => w.DefId == defId);
                HeroData archer = run.Heroes("archer")[0];
                run.Process(new EquipWeaponCommandInputData { HeroInstId = archer.InstId, WeaponInstId = Weapon("bow").InstId });
                Assert.Equal(archer.InstId, Weapon("bow").EquippedBy());
                Assert.NotNull(run.Process(new UnEquipWeaponCommandInputData { HeroInstId = archer.InstId }));
                Assert.Null(archer.WeaponData);

                long gold = run.Currency(GameCurrency.Gold);
                int staff = Weapon("staff").InstId;
                // Selling leaves an empty slot behind rather than removing the entry, and pays 20
                // gold for the staff.
                run.Process(new SellWeaponCommandInputData { WeaponInstId = staff });
                Assert.True(weapons.GetWeaponById(staff).IsEmpty());
                Assert.Equal(gold + 20, run.Currency(GameCurrency.Gold));

                WeaponData sword = Weapon("sword");
                // The bow is passed both by id and as an object to be used up as upgrade material.
                // Bow, staff and sword minus the sold staff and the used bow leaves only the
                // sword, now at level 2.
                run.Process(new UpgradeWeaponCommandInputData
                {
                    WeaponInstId = sword.InstId, WeaponInstIds = new List<int> { Weapon("bow").InstId }, Weapons = new List<IWeaponDataReadOnly> { Weapon("bow") }
                });
                Assert.Equal(2, sword.GetLevel());
                Assert.Single(weapons.PlayerWeapons);

                int capacity = weapons.GetStorageCapacity();
                run.Process(new UpgradeWeaponsStorageCommandInputData());
                Assert.Equal(capacity + 5, weapons.GetStorageCapacity());
                run.Process(new AddRandomWeaponCommandInputData());
                Assert.Equal(2, weapons.PlayerWeapons.Count);
                // The saved weapon_storage model must hold the same two weapons as memory.
                Assert.Equal(2, run.SavedModel("weapon_storage")["Weapons"].Count());

                run.Process(new AddRandomShardCommandInputData());
                // A random shard grant adds up to 100 across all shard definitions.
                Assert.Equal(100, run.Game.DefinitionsModel.ShardsDefModel.GetDefinitions().Sum(s => run.Game.ShardModel.GetShardAmount(s.def_id)));
                run.Game.ShardModel.AddAmount(1, 25);
                long shards = run.Game.ShardModel.GetShardAmount(1);
                int heroes = run.Game.HeroModel.PlayerHeroes.Count;
                // Two summons cost 20 shards, so 10 each. Four knights in total means the run
                // began with two.
                run.Process(new SummonFromShardCommandInputData { ShardDefId = 1, Amount = 2 });
                Assert.Equal(shards - 20, run.Game.ShardModel.GetShardAmount(1));
                Assert.Equal(2, run.Heroes("knight").Count - 2);
                run.Game.ShardModel.AddAmount(3, 10);
                long bowShards = run.Game.ShardModel.GetShardAmount(3);
                int bows = weapons.PlayerWeapons.Count(w => w.DefId == "bow");
                run.Process(new SummonFromShardCommandInputData { ShardDefId = 3, Amount = 1 });
                Assert.Equal(bowShards - 10, run.Game.ShardModel.GetShardAmount(3));
                Assert.Equal(bows + 1, weapons.PlayerWeapons.Count(w => w.DefId == "bow"));
                gold = run.Currency(GameCurrency.Gold);
                // Three shards sell for 15 gold, so 5 each.
                run.Process(new SellShardCommandInputData { ShardDefId = 1, Amount = 3 });
                Assert.Equal(gold + 15, run.Currency(GameCurrency.Gold));

                run.Process(new GachaSummonCommandInputData { GachaDefId = 2 });
                run.Process(new GachaSummonCommandInputData { GachaDefId = 2, IsTen = true });
                Assert.Equal(0, run.Currency(GameCurrency.GoldenKey));
                // The single pull and the ten pull add 11 heroes and use up every golden key; the
                // extra 2 are the knights summoned from shards.
                Assert.Equal(heroes + 2 + 11, run.Game.HeroModel.PlayerHeroes.Count);
                run.Process(new FreeGachaSummonCommandInputData { GachaDefId = 1 });
                Assert.Equal(heroes + 2 + 12, run.Game.HeroModel.PlayerHeroes.Count);
                Assert.False(run.Game.GachasModel.CheckFreeGacha(Gacha.BasicSummon));
                run.Process(new StartGachaTimerInput { GachaDefId = 2 });
                // After the timer starts, the saved hero_storage model matches the in-memory hero
                // count.
                Assert.Equal(heroes + 2 + 12, run.SavedModel("hero_storage")["Heroes"].Count());
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
