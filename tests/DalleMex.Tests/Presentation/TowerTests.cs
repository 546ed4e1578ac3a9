/*
 * Builds a Tower prefab with a Chest child carrying a TowerChestPopup and instantiates it in a
 * rich offline run. It then fires a tower button click for an already beaten stage and checks that
 * the chest popup is active although no fight has run.
 */
using System.IO;
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class TowerTests
    {
        [Fact]
        public void ABeatenStageOpensItsChestBeforeAnyFightOfThisStart()
        {
            using (var run = OfflineGameRun.Rich())
            {
                // The children array nests a GameObject under the prefab root; the asserts reach
                // it through the tower's TowerChestPopup member.
                File.WriteAllText(Path.Combine(Resources.Root, "Tower.prefab"), new JObject
                {
                    ["name"] = "Tower",
                    ["components"] = new JArray(typeof(TowerBehaviour).FullName),
                    ["children"] = new JArray(new JObject { ["name"] = "Chest", ["components"] = new JArray(typeof(TowerChestPopup).FullName) })
                }.ToString());
                TowerBehaviour tower = Object.Instantiate(Resources.Load<TowerBehaviour>("Tower"));

                // The button of the stage beaten before this start, clicked before any fight.
                run.Presentation.EventAggregator.Trigger(new TowerButton.TowerButtonClicked
                {
                    TowerStageData = new TowerStageData { DefinitionId = 1, Caption = "1", State = TowerButton.State.Beaten }
                });
                // The chest's state is read before the tower is destroyed, since the chest is
                // destroyed with it.
                bool chestOpen = tower.TowerChestPopup.gameObject.activeSelf;
                Object.DestroyImmediate(tower.gameObject);

                Assert.True(chestOpen);
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
