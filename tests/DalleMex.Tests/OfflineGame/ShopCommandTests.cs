/*
 * Drives an offline game run built by OfflineGameRun.Rich() through shop, offer, payment, mail,
 * friend-gift and guild inputs, and checks each one's effect on balances. Each step reads a
 * currency or item amount, processes one input through the run, then compares the new amount with
 * the old one plus or minus a fixed number. Some steps also read the saved models to show that the
 * change was written to storage. Both tests end by requiring that the run recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleMex.CatsApplication;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class ShopCommandTests
    {
        [Fact]
        public void MarketsOffersAndPaymentClaims()
        {
            using (var run = OfflineGameRun.Rich())
            {
                run.Process(new CreateMarketInput { MarketDefId = 1 });
                // Market def 1 is stored under the key "Base", and creating it is expected to fill
                // exactly two items.
                MarketModel market = run.Game.MarketsModel.Markets["Base"];
                Assert.Equal(2, market.MarketItems.Count);
                run.Process(new RefreshMarketFreeInput { MarketDefId = 1 });
                // A free refresh starts a cooldown, so the seconds left are already positive right
                // after it.
                Assert.True(run.Game.MarketsModel.SecondsToFreeRefresh("Base") > 0);
                long gems = run.Currency(GameCurrency.Gem);
                // The paid refresh is measured against the gem balance read just before it: that
                // balance minus 10.
                run.Process(new RefreshMarketInput { MarketDefId = 1 });
                Assert.Equal(gems - 10, run.Currency(GameCurrency.Gem));

                // The def id of the boots reward selects what to buy, and the test expects the
                // purchase to add one to the stack of item 101.
                MarketRewardDefData boots = run.Game.DefinitionsModel.MarketRewardsDefModel.GetDefinition("base_boots_1");
                long owned = run.Game.ItemModel.GetItemsById(101).GetAmount();
                Assert.NotNull(run.Process(new BuyMarketItemInput { MarketDefId = 1, MarketItemDefId = boots.def_id }));
                Assert.Equal(owned + 1, run.Game.ItemModel.GetItemsById(101).GetAmount());
                // Buying must also have written the markets model to the saved data.
                Assert.NotNull(run.SavedModel("markets"));

                gems = run.Currency(GameCurrency.Gem);
                long gold = run.Currency(GameCurrency.Gold);
                // Offer 1 is traced through both balances: gems fall by 10, and gold rises by 100
                // * 10 = 1000.
                run.Process(new GiveOfferRewardsCommandInputData { OfferDefId = 1 });
                Assert.Equal(gems - 10, run.Currency(GameCurrency.Gem));
                Assert.Equal(gold + 100 * 10, run.Currency(GameCurrency.Gold));

                // The dummy store verifies at once, but the offline game holds no unclaimed payment:
                // the claim that the payment summary's close button sends throws and grants nothing.
                bool verified = false;
                run.Presentation.MainContext.EventAggregator.Register<PurchaseVerifiedEvent>(e => verified = true);
                run.Presentation.MainContext.PaymentsModel.PurchaseProduct("com.dallemex.gems_small", "CS3");
                Assert.True(verified);
                gems = run.Currency(GameCurrency.Gem);
                Assert.Throws<NullReferenceException>(() => run.Process(new ClaimPaymentCommandInputData { ProductId = "CS3", PaymentId = 1 }));
                Assert.Equal(gems, run.Currency(GameCurrency.Gem));
                // The saved currency entry whose DefId is 2 must still hold the gem balance read
                // before the failed claim.
                Assert.Equal(gems, (long) run.SavedModel("currency_storage").SelectToken("$..[?(@.DefId == 2)].Amount"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void MailFriendGiftAndGuild()
        {
            using (var run = OfflineGameRun.Rich())
            {
                long gems = run.Currency(GameCurrency.Gem);
                // The rewards travel inside the input, so claiming mail 1 adds exactly the 50 gems
                // listed here.
                run.Process(new ClaimMailCommandInputData { MailId = 1, Rewards = new List<Reward> { Reward.GetCurrencyReward(GameCurrency.Gem, 50) } });
                Assert.Equal(gems + 50, run.Currency(GameCurrency.Gem));
                run.Process(new ClaimFriendGiftCommandInputData { FriendId = 7 });
                Assert.Equal(1, run.Currency(GameCurrency.Hearts));

                long gold = run.Currency(GameCurrency.Gold);
                run.Process(new GuildDonationCommandInputData { GuildId = 1, Price = Price.GetGoldPrice(1000) });
                Assert.Equal(gold - 1000, run.Currency(GameCurrency.Gold));
                run.Process(new GuildQuestClaimCommandInputData { GuildId = 1, QuestId = 1 });
                // The quest reward is traced on top of the donation: gold - 1000 + 500.
                Assert.Equal(gold - 1000 + 500, run.Currency(GameCurrency.Gold));
                run.Process(new GuildRefreshQuestsCommandInputData { GuildId = 1 });
                // The 20-gem refresh cost is counted from the balance read before the 50-gem mail
                // claim.
                Assert.Equal(gems + 50 - 20, run.Currency(GameCurrency.Gem));
                // The saved currency entry with DefId 12 must read 1 after these steps.
                Assert.Equal(1, (long) run.SavedModel("currency_storage").SelectToken("$..[?(@.DefId == 12)].Amount"));
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
