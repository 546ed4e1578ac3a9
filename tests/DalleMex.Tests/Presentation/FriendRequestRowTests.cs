/*
 * Checks that a friend-request row, instantiated from a prefab written inside an offline game run,
 * formats the requester's power and level onto its text fields and that the run records no
 * exceptions.
 */
using System.IO;
using DalleMex.Multiplayer;
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class FriendRequestRowTests
    {
        [Fact]
        public void ARequestRowShowsTheRequestersPowerAndLevel()
        {
            using (var run = OfflineGameRun.Rich())
            {
                // The prefab is written as JSON naming the row behaviour as its only component,
                // then loaded back by that same name.
                File.WriteAllText(Path.Combine(Resources.Root, "FriendRequestRow.prefab"),
                    new JObject { ["name"] = "FriendRequestRow", ["components"] = new JArray(typeof(FriendRequestRowBehaviour).FullName) }.ToString());
                var row = Object.Instantiate(Resources.Load<FriendRequestRowBehaviour>("FriendRequestRow"));

                row.SetRequestData(new FriendRequestData { Friend = new PlayerDetailData { Name = "Tom", Power = 4321, Level = 7 } });

                // 4321 / 1000 = 4.321, shown with two decimals and a K suffix.
                Assert.Equal("4.32K", row.PowerText.text);
                Assert.Equal("Lv.7", row.PlayerIcon.LevelText.text);
                // Formatting could otherwise fail quietly inside the run while the text assertions
                // still pass.
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
