using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalleMex.Tests.Tools
{
    public class VisualServerTests
    {
        /// <summary>
        /// Two level 5 heroes on stage 2 with two minutes offline, of which one second has loot: a
        /// short run, as the fight view keeps fallen heroes out of the later stages.
        /// </summary>
        private const string Input = "{\"OfflineSeconds\":120,\"LootTimeLeft\":1,"
            + "\"Campaign\":{\"Stage\":2,\"MaxStage\":3,\"Squad\":[{\"DefId\":1,\"HeroInstId\":1,\"HeroPlayerId\":1},{\"DefId\":2,\"HeroInstId\":2,\"HeroPlayerId\":1}]},"
            + "\"Heroes\":[{\"InstId\":1,\"DefId\":1,\"Level\":5},{\"InstId\":2,\"DefId\":2,\"Level\":5}],\"Weapons\":[]}";

        [Fact]
        public void TheSquadFightsOnThroughTheOfflineTimeAndOnlyTheLootTimesWinCounts()
        {
            var files = new Dictionary<string, string> { { "input.json", Input }, { "definitions.json", Definitions() } };

            var run = Player.Run(Player.Prepare("OfflineCampaignVisualTest", files), 20000, "input.json", "definitions.json");

            Match match = Regex.Match(run.Output, "#{19}(.*)#{19}");
            Assert.True(run.ExitCode == 0 && match.Success, run.Output);
            JObject result = JObject.Parse(match.Groups[1].Value);
            Assert.Equal("[{\"Stage\":2,\"Wins\":1}]", result["Stages"].ToString(Formatting.None));
            Assert.True((int)result["ActualStage"] > 3, result.ToString());
            Assert.Equal((int)result["ActualStage"], (int)result["MaxStagePerFight"]);
        }

        /// <summary>
        /// Every sheet of the game's Resources in the one file that the file definitions loader reads.
        /// </summary>
        private static string Definitions()
        {
            var sheets = new JObject();
            foreach (string file in Directory.GetFiles(Path.Combine(Player.RepositoryRoot, "Resources", "Definitions"), "*.json"))
            {
                sheets.Merge(JObject.Parse(File.ReadAllText(file)));
            }
            return sheets.ToString();
        }
    }
}
