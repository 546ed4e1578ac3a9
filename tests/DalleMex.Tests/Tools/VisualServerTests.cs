using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalleMex.Tests.Tools
{
    public class VisualServerTests
    {
        /// <summary>
        /// A short run. Over a longer one a hero falls in a wave before a stage's last: the fight
        /// view takes it out of the waves that follow, the server calculation carries it on with the
        /// wave regeneration, and the results part.
        /// </summary>
        private const string Input = "{\"OfflineSeconds\":120,\"LootTimeLeft\":120,"
            + "\"Campaign\":{\"Stage\":2,\"MaxStage\":3,\"Squad\":[{\"DefId\":1,\"HeroInstId\":1,\"HeroPlayerId\":1},{\"DefId\":2,\"HeroInstId\":2,\"HeroPlayerId\":1}]},"
            + "\"Heroes\":[{\"InstId\":1,\"DefId\":1,\"Level\":5},{\"InstId\":2,\"DefId\":2,\"Level\":5}],\"Weapons\":[]}";

        [Fact]
        public void TheVisualFightsGiveTheServersResult()
        {
            var files = new Dictionary<string, string> { { "input.json", Input }, { "definitions.json", Definitions() } };

            var server = Player.Run(Player.Prepare("OfflineCampaign", files), 5000, "input.json", "definitions.json");
            var visual = Player.Run(Player.Prepare("OfflineCampaignVisualTest", files), 20000, "input.json", "definitions.json");

            Assert.True(visual.ExitCode == 0, visual.Output);
            string expected = Result(server.Output);
            Assert.Contains("\"Stages\":[{", expected);
            Assert.Equal(expected, Result(visual.Output));
        }

        private static string Result(string output)
        {
            return Regex.Match(output, "###################(.*)###################").Groups[1].Value;
        }

        /// <summary>
        /// Every sheet of the game's Resources in the one file that the file definitions loader reads.
        /// </summary>
        private static string Definitions()
        {
            var sheets = new JObject();
            foreach (string file in Directory.GetFiles(Path.Combine(Player.RepositoryRoot, "001_DalleMex", "Resources", "Definitions"), "*.json"))
            {
                sheets.Merge(JObject.Parse(File.ReadAllText(file)));
            }
            return sheets.ToString();
        }
    }
}
