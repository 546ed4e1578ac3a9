/*
 * Runs one long sequence of item commands on a rich offline game and traces the item amounts, the
 * equipped slots, the gold and the boots material after each step. NotEmpty asserts that a command
 * logged events; NotNull asserts only that it did not fail.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class ItemCommandTests
    {
        [Fact]
        public void ItemsAreCraftedEquippedUpgradedSoldAndDisassembled()
        {
            using (var run = OfflineGameRun.Rich())
            {
                ItemModel items = run.Game.ItemModel;
                HeroData knight = run.Heroes("knight")[0];
                // The rich profile holds one item 101, so crafting 2 gives 3, and 80 boots
                // material is left.
                Assert.NotEmpty(run.Process(new CraftItemCommandInputData { ItemDefId = 101, Amount = 2 }));
                Assert.Equal(3, items.GetItemsById(101).GetAmount());
                Assert.Equal(80, run.Currency(GameCurrency.BootsMaterial));

                Assert.NotEmpty(run.Process(new EquipItemCommandInputData { HeroInstId = knight.InstId, ItemDefId = 101 }));
                Assert.Equal(101, knight.GetEquippedItemId(ItemType.Boots));
                Assert.Equal(2, items.GetItemsById(101).GetAmount());

                // Upgrading the equipped boots swaps 101 for 102 on the knight and costs 20 more
                // material, taking it from 80 to 60.
                Assert.NotNull(run.Process(new HeroUpgradeItemCommandInputData { HeroInstId = knight.InstId, ItemDefId = 101 }));
                Assert.Equal(102, knight.GetEquippedItemId(ItemType.Boots));
                Assert.Equal(60, run.Currency(GameCurrency.BootsMaterial));

                Assert.NotNull(run.Process(new UnEquipItemCommandInputData { HeroInstId = knight.InstId, ItemDefId = 102 }));
                Assert.Equal(0, knight.GetEquippedItemId(ItemType.Boots));
                Assert.Equal(1, items.GetItemsById(102).GetAmount());

                int sword = run.Game.WeaponModel.PlayerWeapons.First(w => w.DefId == "sword").InstId;
                // Items 111 and 121 fill the armor and gloves slots. The UnEquipAll below
                // therefore brings 121 back to the stock with amount 1.
                run.Process(new EquipAllCommandInputData { HeroInstId = knight.InstId, WeaponId = sword, ItemsIds = new List<int> { 111, 121 } });
                Assert.Equal(111, knight.GetEquippedItemId(ItemType.Armor));
                Assert.Equal(sword, knight.WeaponData.InstId);
                run.Process(new UnEquipAllCommandInputData { HeroInstId = knight.InstId });
                Assert.Equal(0, knight.GetEquippedItemId(ItemType.Gloves));
                Assert.Equal(1, items.GetItemsById(121).GetAmount());

                run.Process(new SellItemCommandInputData { ItemDefId = 101, Amount = 1 });
                Assert.Equal(1, items.GetItemsById(101).GetAmount());
                // Gold started at 100000 and nothing so far has spent it, so selling one 101 gives
                // 15.
                Assert.Equal(100000 + 15, run.Currency(GameCurrency.Gold));

                Assert.NotNull(run.Process(new UpgradeItemCommandInputData { ItemDefId = 101 }));
                // The last 101 turns into a 102, which now counts 2: the one unequipped above and
                // this one.
                Assert.Equal(2, items.GetItemsById(102).GetAmount());

                run.Process(new DisassembleItemCommandInputData { ItemDefId = 111, Amount = 1 });
                Assert.Equal(0, items.GetItemsById(111).GetAmount());
                // Disassembling the only 111 adds 20 gold, for 100035 in all.
                Assert.Equal(100000 + 15 + 20, run.Currency(GameCurrency.Gold));

                // Json.NET's recursive filter must find exactly one item with DefId 102 in the
                // saved block, because SelectToken throws when it finds more than one.
                Assert.Equal(2, (long) run.SavedModel("item_storage").SelectToken("$..[?(@.DefId == 102)].Amount"));
                long count = run.Game.ItemModel.GetItemsByType(ItemType.Boots).Concat(items.GetItemsByType(ItemType.Armor)).Concat(items.GetItemsByType(ItemType.Gloves)).Sum(i => i.GetAmount());
                run.Process(new AddRandomItemCommandInputData());
                Assert.Equal(count + 1, items.GetItemsByType(ItemType.Boots).Concat(items.GetItemsByType(ItemType.Armor)).Concat(items.GetItemsByType(ItemType.Gloves)).Sum(i => i.GetAmount()));

                Assert.Empty(run.Exceptions);
            }
        }
    }
}
