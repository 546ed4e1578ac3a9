/*
 * Checks player-level commands on an offline game: tutorial groups, location notifications, name
 * and avatar, store, heartbeat and reset. A second test checks that a new player's summons are
 * refused. Each step is checked in the live models and, where the test reads it, in the saved
 * blocks of the progress file.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class PlayerCommandTests
    {
        [Fact]
        public void TutorialsLocationsNotificationsNameAvatarAndStore()
        {
            using (var run = OfflineGameRun.Rich())
            {
                run.Process(new EnableTutorialGroupInput { GroupName = "city" });
                Assert.True(run.Game.TutorialModel.IsGroupEnabled("city"));
                // Enabling a group is written to the saved tutorial block right away, not only to
                // the model.
                Assert.Contains("city", run.SavedModel("tutorial")["EnabledGroups"].Values<string>());
                run.Process(new DisableTutorialGroupInput { GroupName = "city" });
                Assert.False(run.Game.TutorialModel.IsGroupEnabled("city"));

                // Unlocking a location adds a Loop notification keyed by its loop id, and marking
                // the location seen removes it.
                run.Process(new UnlockLocationInputData { LoopId = (int) Loop.Market });
                NotificationData notification = run.Game.NotificationModel.GetNotification(NotificationType.Loop, (int) Loop.Market);
                Assert.NotNull(notification);
                run.Process(new SeenLocationInputData { LoopId = (int) Loop.Market });
                Assert.Null(run.Game.NotificationModel.GetNotification(NotificationType.Loop, (int) Loop.Market));
                run.Process(new UnlockLocationInputData { LoopId = (int) Loop.Tower });
                // The Tower unlock adds a new Loop notification, and deleting the whole current
                // list leaves none.
                run.Process(new DeleteNotificationsInput { Notifications = run.Game.NotificationModel.GetNotifications(NotificationType.Loop) });
                Assert.Empty(run.Game.NotificationModel.GetNotifications(NotificationType.Loop));

                long gems = run.Currency(GameCurrency.Gem);
                // A name change costs 50 gems, and both the name and the avatar reach the saved
                // player block.
                run.Process(new ChangePlayerNameInput { NewName = "Tester" });
                Assert.Equal("Tester", run.Game.PlayerModel.GetName());
                Assert.Equal(gems - 50, run.Currency(GameCurrency.Gem));
                run.Process(new ChangePlayerAvatarInput { IconId = 2 });
                Assert.Equal(2, run.Game.PlayerModel.GetAvatarId());
                Assert.Equal("Tester", (string) run.SavedModel("player")["Name"]);
                Assert.Equal(2, (int) run.SavedModel("player")["AvatarId"]);

                // NotNull shows only that the store and heartbeat commands did not fail; they may
                // log no events.
                Assert.NotNull(run.Process(new StoreCommandInputData()));
                Assert.NotNull(run.Process(new HeartBeatCommandInputData()));
                // The reset clears the saved progress; the next start is a new player's.
                run.Process(new ResetCommandInputData());
                Assert.Equal(0, run.Currency(GameCurrency.Gem));
                Assert.Empty(run.SavedModel("hero_storage")["Heroes"]);
                Assert.Equal(0, (int) run.SavedModel("player")["StartId"]);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void APriceThePlayerCannotPayAndAFullStorageAreRefused()
        {
            // This is a plain run without Rich, and the "new" start profile is picked instead of
            // "rich".
            using (var run = new OfflineGameRun())
            {
                run.RunStart();
                run.Pick("new");
                int heroes = run.Game.HeroModel.PlayerHeroes.Count;
                // The ten-pull is refused: the keys are still 5 afterwards and no hero is added.
                run.Process(new GachaSummonCommandInputData { GachaDefId = 1, IsTen = true });
                Assert.Equal(5, run.Currency(GameCurrency.BasicKey));
                Assert.Equal(heroes, run.Game.HeroModel.PlayerHeroes.Count);

                // The shards are put straight into the model, bypassing commands. The summon of 9
                // then changes nothing: the 100 shards stay, and the hero count is unchanged in
                // both the model and the saved block.
                run.Game.ShardModel.AddAmount(1, 100);
                run.Process(new SummonFromShardCommandInputData { ShardDefId = 1, Amount = 9 });
                Assert.Equal(100, run.Game.ShardModel.GetShardAmount(1));
                Assert.Equal(heroes, run.Game.HeroModel.PlayerHeroes.Count);
                Assert.Equal(heroes, run.SavedModel("hero_storage")["Heroes"].Count());
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
