/*
 * Runs the Bot preset as a player process with the example BotSettings.json, then checks the
 * headers and row counts of the fight and cats CSV files the bot writes into the fresh folder.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace DalleMex.Tests.Tools
{
    public class BotTests
    {
        [Fact]
        public void TheBotWritesAHeaderAndOneRowPerGeneratedFight()
        {
            string settings = File.ReadAllText(Path.Combine(Player.RepositoryRoot, "examples", "bot", "BotSettings.json"));
            // The settings file is written into the fresh folder, one level above Build/, where
            // the bot reads it.
            string folder = Player.Prepare("Bot", new Dictionary<string, string> { { "BotSettings.json", settings } });

            var run = Player.Run(folder, 150);

            string[] fights = File.ReadAllLines(Path.Combine(folder, "fight.csv"));
            string[] cats = File.ReadAllLines(Path.Combine(folder, "cats.csv"));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Equal("fight_id,seed_id,hero_won,fight_duration", fights[0]);
            Assert.Equal("fight_id,hero_squad,position,cat_id,cat_level,weapon_id,weapon_level,hp_left", cats[0]);
            // TotalCombinations is 10, each fight six heroes a side.
            Assert.Equal(1 + 10, fights.Length);
            // Ten fights times 12 hero rows (six per side), plus the header, makes 121 lines.
            Assert.Equal(1 + 10 * 12, cats.Length);
            for (int i = 0; i < 10; i++)
            {
                // Each fight id from "Bot 0" to "Bot 9" must begin exactly one row.
                Assert.Single(fights, line => line.StartsWith("Bot " + i + ","));
            }
        }
    }
}
