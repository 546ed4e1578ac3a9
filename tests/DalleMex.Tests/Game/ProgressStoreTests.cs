using System;
using System.IO;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Game
{
    public class ProgressStoreTests : IDisposable
    {
        /// <summary>
        /// The two contexts that own progress, started as the application starts them.
        /// </summary>
        private sealed class OfflineApplication : CommonApplication
        {
            public OfflineApplication()
            {
                AddContext<MainContext>();
                AddContext<GameContext>();
            }
        }

        public ProgressStoreTests()
        {
            string folder = Directory.CreateTempSubdirectory("dallemex").FullName;
            Application.persistentDataPath = folder;
            // As the player does for one build: the Resources beside it, with the preset written in.
            Resources.Root = Path.Combine(folder, "Resources");
            Player.CopyResources(Resources.Root, "Local");
            GameObject root = new GameObject("ApplicationContext");
            root.SetActive(false);
            ApplicationContextComponent.RootBehaviour = root.AddComponent<ApplicationContextComponent>();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(ApplicationContextComponent.RootBehaviour.gameObject);
            ApplicationContextComponent.RootBehaviour = null;
        }

        [Fact]
        public void ProgressSavedOnTheDeviceLoadsBackTheSame()
        {
            GameContext first = StartGame();
            first.CommandProcessor.Process(new EnableTutorialGroupInput { GroupName = "intro" });
            first.ItemModel.AddAmount(101, 3);
            first.InstanceIdModel.GenerateNextId();
            first.ModelsDeviceStore.SaveToLocalStore();
            string saved = first.GameModelsParser.GetJsonData();

            GameContext second = StartGame();

            // Models never touched save no data; every block that was saved must load back as it was.
            JArray loaded = (JArray) JObject.Parse(second.GameModelsParser.GetJsonData())["data"];
            foreach (JToken envelope in (JArray) JObject.Parse(saved)["data"])
            {
                if (envelope["Data"] != null)
                {
                    Assert.Contains(loaded, e => JToken.DeepEquals(e, envelope));
                }
            }
            Assert.True(second.TutorialModel.IsGroupEnabled("intro"));
            Assert.Equal(2, second.InstanceIdModel.GenerateNextId());
        }

        /// <summary>
        /// A fresh start; the game context reads the progress file when all contexts exist.
        /// </summary>
        private static GameContext StartGame()
        {
            GameContext game = new OfflineApplication().GetContext<GameContext>();
            game.OnAllContextsAdded();
            return game;
        }
    }
}
