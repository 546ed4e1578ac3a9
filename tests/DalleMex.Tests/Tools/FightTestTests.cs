using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalleMex.Tests.Tools
{
    public class FightTestTests
    {
        [Fact]
        public void EachScriptedWaveGetsAResultFile()
        {
            string settings = File.ReadAllText(Path.Combine(Player.RepositoryRoot, "examples", "fighttest", "TestSettings.json"));
            string folder = Player.Prepare("FightTest", new Dictionary<string, string> { { "TestSettings.json", settings } });
            // The game writes into TestResults but does not make it, as the README's steps do.
            Directory.CreateDirectory(Path.Combine(folder, "TestResults"));
            // Test 1 has two enemy waves that level 5 heroes win, test 2 one wave.
            File.WriteAllText(Path.Combine(folder, "Build", "Resources", "Definitions", "Test.json"), "{\"Test\":["
                + "{\"id\":\"1\",\"heroes\":\"knight,archer,wizard\",\"enemies\":\"knight\",\"enemies2\":\"ogre\",\"heroes_level\":5,"
                + "\"enemies_level\":1,\"heroes_stars\":1,\"enemies_stars\":1,\"random_seed\":7,\"backgrounds\":\"forest\",\"fight_offset\":\"1\"},"
                + "{\"id\":\"2\",\"heroes\":\"healer,shade\",\"enemies\":\"archer,wizard\",\"heroes_level\":3,"
                + "\"enemies_level\":3,\"heroes_stars\":1,\"enemies_stars\":1,\"random_seed\":11,\"backgrounds\":\"forest\",\"fight_offset\":\"1\"}]}");

            // More frames than the fights take; the game quits after the last test.
            var run = Player.Run(folder, 20000);

            Assert.True(run.ExitCode == 0, run.Output);
            string results = Path.Combine(folder, "TestResults");
            Assert.Equal(new[] { "1_0.json", "1_1.json", "2_0.json" }, Directory.GetFiles(results).Select(Path.GetFileName).OrderBy(name => name));
            JObject wave = JObject.Parse(File.ReadAllText(Path.Combine(results, "1_1.json")));
            Assert.Equal("FightTest 1 2", (string)wave["Id"]);
            Assert.Equal(7, (int)wave["Seed"]);
            Assert.True((bool)wave["IsFinished"]);
        }
    }
}
