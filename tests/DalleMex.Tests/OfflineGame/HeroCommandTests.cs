/*
 * Drives hero commands through a rich offline game run and checks the models, the currencies and
 * the saved progress file after them. A command counts as successful when Process gives a
 * non-empty list of logged events. Each test ends by checking that no exception was logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class HeroCommandTests
    {
        [Fact]
        public void HeroesLevelAdvanceEvolveLockAndDisassemble()
        {
            using (var run = OfflineGameRun.Rich())
            {
                HeroData wizard = run.Heroes("wizard")[0];
                Assert.NotEmpty(run.Process(new LevelUpHeroCommandInputData { HeroInstId = wizard.InstId }));
                Assert.Equal(5, wizard.GetLevel());
                Assert.True(wizard.IsAdvanceNeeded);
                // The rich profile has 100000 gold here, so this level-up cost 250. It leaves the
                // wizard at level 5 with an advance needed; the advance then costs 400.
                Assert.Equal(100000 - 250, run.Currency(GameCurrency.Gold));

                Assert.NotEmpty(run.Process(new AdvanceHeroCommandInputData { HeroInstId = wizard.InstId }));
                Assert.False(wizard.IsAdvanceNeeded);
                Assert.Equal(100000 - 250 - 400, run.Currency(GameCurrency.Gold));

                List<HeroData> archers = run.Heroes("archer");
                run.Process(new LevelUpHeroCommandInputData { HeroInstId = archers[0].InstId });
                int healer = run.Heroes("healer")[0].InstId;
                // The second archer is the duplicate and the healer is the source. Both are used
                // up, and the first archer goes to 2 stars.
                Assert.NotEmpty(run.Process(new EvolveHeroCommandInputData
                {
                    HeroInstId = archers[0].InstId, DuplicateInstIds = new List<int> { archers[1].InstId }, SourceInstIds = new List<int> { healer }
                }));
                Assert.Equal(2, archers[0].GetStars());
                Assert.Single(run.Heroes("archer"));
                Assert.Empty(run.Heroes("healer"));

                run.Process(new ChangeHeroLockCommandInputData { HeroInstId = wizard.InstId, LockId = (int) HeroLock.TrainingCamp, Value = true });
                Assert.True(wizard.HasLock(HeroLock.TrainingCamp));

                long stones = run.Currency(GameCurrency.HeroStone);
                Assert.NotEmpty(run.Process(new DisassembleHeroCommandInputData { HeroInstId = wizard.InstId }));
                Assert.Empty(run.Heroes("wizard"));
                Assert.True(run.Currency(GameCurrency.HeroStone) > stones);
                // A level-up from a screen that still shows the gone hero fails; the next command runs.
                Assert.Throws<NullReferenceException>(() => run.Process(new LevelUpHeroCommandInputData { HeroInstId = wizard.InstId }));

                // One storage upgrade adds 5 to the capacity, and this is checked both in the
                // model and in the saved block.
                int capacity = run.Game.HeroModel.GetStorageCapacity();
                run.Process(new UpgradeHeroesStorageCommandInputData());
                Assert.Equal(capacity + 5, run.Game.HeroModel.GetStorageCapacity());

                // The saved hero_storage block follows the model, so its hero count matches after
                // the disassembly above.
                var saved = run.SavedModel("hero_storage");
                Assert.Equal(run.Game.HeroModel.PlayerHeroes.Count, saved["Heroes"].Count());
                Assert.Equal(capacity + 5, (int) saved["Capacity"]);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void ASummonedHeroGetsANotification()
        {
            using (var run = OfflineGameRun.Rich())
            {
                run.Process(new FreeGachaSummonCommandInputData { GachaDefId = 1 });

                // Taking the last hero relies on a summoned hero being added at the end of
                // PlayerHeroes. The notification is keyed by that hero's InstId.
                HeroData summoned = run.Game.HeroModel.PlayerHeroes.Last();
                Assert.NotNull(run.Game.NotificationModel.GetNotification(NotificationType.Heroes, summoned.InstId));
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
