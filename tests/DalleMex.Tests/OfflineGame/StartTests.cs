/*
 * Runs the offline game from its start flow to check first-launch profile picking and the restart
 * after a long pause. The first test picks the "new" profile and checks the seeded heroes, gold
 * and saved player model. It then keeps the persistent data folder and starts a second run on it,
 * which must start the game straight away with the same data. The second test broadcasts pause and
 * focus messages, then moves the pause model's private timestamp back by reflection, so that a
 * resume rebuilds the application root and its main context.
 */
using System;
using System.Linq;
using System.Reflection;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerPicksAStartProfileAndReturnsStraightToTheGame()
        {
            string saved;
            using (var run = new OfflineGameRun())
            {
                run.RunStart();
                // On a fresh data folder the game does not start at once; it shows the profile
                // selector instead.
                Assert.False(run.Started);
                // One button for each Start profile, labelled with its id.
                Transform list = run.Selector.Container;
                // Labels are read in child order, so the expected array also fixes the order of
                // the buttons.
                Assert.Equal(new[] { "new", "rich" }, Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponentInChildren<TMPro.TextMeshProUGUI>().text));

                run.Pick("new");
                Assert.Equal(1, run.Game.PlayerModel.GetStartId());
                Assert.Equal(2, run.Game.HeroModel.PlayerHeroes.Count);
                Assert.Equal(1000, run.Game.CurrencyModel.GetCurrencyAmount(GameCurrency.Gold));
                Assert.Equal(1, (int) run.SavedModel("player")["StartId"]);
                // Frames are stepped until the selector is gone, which shows that picking leads
                // back into the game without further input.
                run.Step(() => run.Selector == null);
                Assert.Empty(run.Exceptions);
                // The folder is kept so that the second run loads the save the first one wrote.
                saved = Application.persistentDataPath;
            }

            using (var run = new OfflineGameRun(saved))
            {
                run.RunStart();
                // With a save present, the run is started as soon as RunStart returns, without the
                // selector.
                Assert.True(run.Started);
                Assert.Equal(2, run.Game.HeroModel.PlayerHeroes.Count);
                Assert.Equal(1000, run.Game.CurrencyModel.GetCurrencyAmount(GameCurrency.Gold));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void APauseOfMoreThanThreeMinutesRestartsTheApplication()
        {
            using (var run = new OfflineGameRun())
            {
                run.RunStart();
                run.Pick("new");
                ApplicationContextComponent root = ApplicationContextComponent.RootBehaviour;
                MainContext main = run.Presentation.MainContext;

                int resumes = 0;
                // A pause/unpause pair and a focus loss/gain pair each produce one unpause event,
                // which gives the 2 asserted below.
                main.EventAggregator.Register<ApplicationPauseModel.ApplicationUnpausedEvent>(e => resumes++);
                Runtime.Broadcast("OnApplicationPause", true);
                Runtime.Broadcast("OnApplicationPause", false);
                Runtime.Broadcast("OnApplicationFocus", false);
                Runtime.Broadcast("OnApplicationFocus", true);
                Assert.Equal(2, resumes);
                // After these short pauses the root behaviour is still the same object, so no
                // restart took place.
                Assert.Same(root, ApplicationContextComponent.RootBehaviour);

                Runtime.Broadcast("OnApplicationPause", true);
                // The pause began four minutes ago.
                object pauseModel = typeof(MainContext).GetField("_applicationPauseModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
                FieldInfo pauseTime = pauseModel.GetType().GetField("_pauseTime", BindingFlags.Instance | BindingFlags.NonPublic);
                // The pause model is private to MainContext, so reflection reaches its _pauseTime
                // and moves it four minutes back, past the three-minute limit the test name
                // states.
                pauseTime.SetValue(pauseModel, ((DateTime) pauseTime.GetValue(pauseModel)).AddMinutes(-4));
                Runtime.Broadcast("OnApplicationPause", false);

                // Unpausing after the moved-back pause replaces the root; frames are stepped until
                // a new root exists, and then the start flow is run again.
                Assert.NotSame(root, ApplicationContextComponent.RootBehaviour);
                run.Step(() => ApplicationContextComponent.RootBehaviour != null);
                run.RunStart();
                Assert.True(run.Started);
                // The restarted application owns a new MainContext rather than the one captured
                // before the pause.
                Assert.NotSame(main, run.Presentation.MainContext);
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
