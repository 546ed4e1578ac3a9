/*
 * Runs the Server job as a separate player process for each calculation. Player.Prepare builds a
 * fresh folder with the OfflineCampaign preset and a definitions.json, and Player.Run passes the
 * input and that file name as arguments. The JSON result is cut out of the output between two runs
 * of 19 '#' characters. Inputs and definitions start from the examples folder and are edited per
 * test to check how the stages, wins and per-fight maximum follow from them.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalleMex.Tests.Server
{
    /// <summary>
    /// The Server job from the program's start: the player with the OfflineCampaign preset, the input
    /// as argv[1] and the definitions file as argv[2].
    /// </summary>
    public class ServerJobTests
    {
        /// <summary>
        /// The path is resolved from this source file's location through Player.RepositoryRoot, so
        /// it does not depend on the working directory.
        /// </summary>
        private static readonly string Examples = Path.Combine(Player.RepositoryRoot, "examples", "server");
        private static readonly string Definitions = Path.Combine(Examples, "definitions.json");

        /// <summary>
        /// Input is a property, so each read parses the file afresh and one test's edits never
        /// reach another read.
        /// </summary>
        private static JObject Input => JObject.Parse(File.ReadAllText(Path.Combine(Examples, "input.json")));

        private static JObject Calculate(string input, string definitions = null)
        {
            // The definitions are written into the fresh folder and passed by their relative name,
            // which the player resolves against that folder.
            var files = new Dictionary<string, string> { ["definitions.json"] = definitions ?? File.ReadAllText(Definitions) };
            // 20000 is the frame cap the player receives as DALLEMEX_FRAMES.
            var (exitCode, output) = Player.Run(Player.Prepare("OfflineCampaign", files), 20000, input, "definitions.json");
            // Without Singleline, '.' stops at line breaks, so the JSON must sit on one line
            // between the markers. The greedy group runs to the last 19 hashes on that line.
            Match result = Regex.Match(output, "#{19}(.*)#{19}");
            // The whole output is the failure message, so a failing run shows its stdout and
            // stderr.
            Assert.True(exitCode == 0 && result.Success, output);
            return JObject.Parse(result.Groups[1].Value);
        }

        private static JObject CalculateWith(int offlineSeconds, int lootTimeLeft)
        {
            JObject input = Input;
            input["OfflineSeconds"] = offlineSeconds;
            input["LootTimeLeft"] = lootTimeLeft;
            return Calculate(input.ToString());
        }

        [Fact]
        public void TheExampleGivesTheSameResultFromItsPathAndInline()
        {
            JObject fromPath = Calculate(Path.Combine(Examples, "input.json"));
            JObject inline = Calculate(Input.ToString());

            Assert.Equal(fromPath.ToString(), inline.ToString());
            Assert.True((int)fromPath["ActualStage"] > (int)Input["Campaign"]["Stage"]);
            Assert.NotEmpty(fromPath["Stages"]);
        }

        [Fact]
        public void TextsWithBracketsAndQuotesInTheDefinitionsChangeNothing()
        {
            JObject definitions = JObject.Parse(File.ReadAllText(Definitions));
            definitions["Heroes"][0]["name"] = "Knight :] \"the {first\"";

            Assert.Equal(Calculate(Input.ToString()).ToString(), Calculate(Input.ToString(), definitions.ToString()).ToString());
        }

        [Fact]
        public void StagesFollowFromTheOfflineAndLootTime()
        {
            // With zero offline seconds, ActualStage must stay at the input's stage and no stages
            // may be listed. With 600 s offline but no loot time, no stages are listed either. The
            // 900/900 run must not fall below the 300/300 run in per-fight maximum or total wins.
            JObject none = CalculateWith(0, 300);
            JObject noLoot = CalculateWith(600, 0);
            JObject shorter = CalculateWith(300, 300);
            JObject longer = CalculateWith(900, 900);

            Assert.Equal((int)Input["Campaign"]["Stage"], (int)none["ActualStage"]);
            Assert.Empty(none["Stages"]);
            Assert.Empty(noLoot["Stages"]);
            Assert.True((int)longer["MaxStagePerFight"] >= (int)shorter["MaxStagePerFight"]);
            Assert.True(Wins(longer) >= Wins(shorter));
        }

        /// <summary>
        /// Sums the Wins field over every entry of Stages, giving 0 for an empty array.
        /// </summary>
        private static int Wins(JObject result)
        {
            int wins = 0;
            foreach (JToken stage in result["Stages"])
            {
                wins += (int)stage["Wins"];
            }
            return wins;
        }

        [Fact]
        public void AStageLedByTheKnightIsCalculated()
        {
            // Slot 2 leads the squad: the knight there brings his Rally aura into the fights.
            JObject input = Input;
            // Hero 2 goes into the first squad entry and hero 1 into the second.
            input["Campaign"]["Squad"][0]["HeroInstId"] = 2;
            input["Campaign"]["Squad"][1]["HeroInstId"] = 1;

            Assert.NotEmpty(Calculate(input.ToString())["Stages"]);
        }

        [Fact]
        public void AnEnemySlotNamingAHeroBesideItsProfessionIsCalculated()
        {
            JObject definitions = JObject.Parse(File.ReadAllText(Definitions));
            // This slot value carries two comma-separated names, and the run must still list
            // stages.
            definitions["Squads"][0]["slot_1"] = "Ranger,archer";

            Assert.NotEmpty(Calculate(Input.ToString(), definitions.ToString())["Stages"]);
        }

        [Fact]
        public void WaveWeightsThatSumToZeroCountAsOneEach()
        {
            JObject definitions = JObject.Parse(File.ReadAllText(Definitions));
            foreach (JToken stage in definitions["Campaign"])
            {
                // Every campaign stage gets weights that sum to zero, and the result must equal
                // the unedited run's exactly.
                stage["wave_weights"] = "0,0";
            }

            Assert.Equal(Calculate(Input.ToString()).ToString(), Calculate(Input.ToString(), definitions.ToString()).ToString());
        }

        [Fact]
        public void TestAndEmptyInputsGiveTheirLines()
        {
            // 300 frames suffice for these short runs. The definitions go by absolute path, and
            // only the output text is checked, not the exit code.
            Assert.Contains("test ok", Player.Run(Player.Prepare("OfflineCampaign"), 300, "test", Definitions).Output);
            Assert.Contains("Wrong input", Player.Run(Player.Prepare("OfflineCampaign"), 300, "", Definitions).Output);
        }
    }
}
