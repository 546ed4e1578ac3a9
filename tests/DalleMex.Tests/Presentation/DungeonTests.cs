/*
 * Writes a Dungeon prefab as JSON into the resources root, instantiates it and starts a skipped
 * fight. It then listens on the event aggregator for both victory and defeat popup requests and
 * checks that only the victory popup is requested.
 */
using System.Collections.Generic;
using System.IO;
using DalleMex.Game;
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class DungeonTests
    {
        [Fact]
        public void SkippedRunsThatAreAllWonShowTheVictory()
        {
            using (var run = OfflineGameRun.Rich())
            {
                // Victory and defeat requests feed one list, so the assertion checks which popup
                // was asked for and that the other one was not.
                var opened = new List<Popup>();
                run.Presentation.EventAggregator.Register<PopupBehaviour<VictoryBehaviour.VictoryPopupProperties>.OnPopupOpenRequestedEvent>(e => opened.Add(e.PopupId));
                run.Presentation.EventAggregator.Register<PopupBehaviour<DefeatBehaviour.OpenProperties>.OnPopupOpenRequestedEvent>(e => opened.Add(e.PopupId));
                // The prefab file is a JSON object holding a name and the full type names of its
                // components, and Resources.Load reads it back from Resources.Root.
                File.WriteAllText(Path.Combine(Resources.Root, "Dungeon.prefab"), new JObject
                {
                    ["name"] = "Dungeon",
                    ["components"] = new JArray(typeof(DungeonBehaviour).FullName)
                }.ToString());
                DungeonBehaviour dungeon = Object.Instantiate(Resources.Load<DungeonBehaviour>("Dungeon"));

                // The rich start's healer wins both runs of the first stage.
                dungeon.StartFight(new[] { new SquadSlotData { DefId = 8, HeroInstId = run.Heroes("healer")[0].InstId } }, "1", true, 2);
                // Frames are stepped until any popup is requested. The dungeon is destroyed before
                // the asserts, so a failed assert still leaves no dungeon in the scene.
                run.Step(() => opened.Count > 0);
                Object.DestroyImmediate(dungeon.gameObject);

                Assert.Equal(new[] { Popup.Victory }, opened);
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
