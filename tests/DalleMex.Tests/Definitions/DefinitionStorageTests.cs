/*
 * Checks that sheet JSON loaded into one DefinitionStorage comes out of the models of a
 * DefinitionsModel as typed definitions, and that references between sheets point at the same
 * parsed objects. Sheets are loaded one by one with LoadFromJson, and Parse is called once after
 * all of them are in. A second test checks that reading a decimal from definition JSON does not
 * change when the current culture uses comma decimals.
 */
using System.Globalization;
using DalleMex.CatsApplication;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.Definitions
{
    public class DefinitionStorageTests
    {
        /// <summary>
        /// Each sheet as the file and offline loaders hand it on: one object keyed by the sheet id.
        /// </summary>
        private static readonly (string Sheet, string Json)[] Sheets =
        {
            ("Stats", "{\"Stats\":[{\"id\":\"Armor\",\"def_id\":1,\"name\":\"Armor\",\"percentage_by_default\":true},"
                + "{\"id\":\"Dps\",\"def_id\":2,\"name\":\"Dps\",\"percentage_by_default\":false}]}"),
            ("Items", "{\"Items\":[{\"id\":\"boots_1\",\"def_id\":101,\"name\":\"Old boots\",\"type\":\"Boots\",\"level\":1,"
                + "\"icon\":\"Boots1\",\"stat_1\":\"Armor\",\"stat_1_value\":5,\"stat_1_value_is_percentage\":true,"
                + "\"stat_2\":\"Dps\",\"stat_2_value\":3}]}"),
            ("Markets", "{\"Markets\":[{\"id\":\"Base\",\"def_id\":1,\"items_count\":2,\"free_refresh_cooldown\":3600,"
                + "\"refresh_price_id\":\"Gem\",\"refresh_price_amount\":10}]}"),
            ("MarketRewards", "{\"MarketRewards\":["
                + "{\"id\":\"base_boots\",\"def_id\":11,\"market_id\":\"Base\",\"item_type\":\"Items\",\"item_id\":\"boots_1\",\"item_amount\":1,\"weight\":5},"
                + "{\"id\":\"guild_boots\",\"def_id\":12,\"market_id\":\"Guild\",\"item_type\":\"Items\",\"item_id\":\"boots_1\",\"item_amount\":2,\"weight\":1},"
                + "{\"id\":\"base_gold\",\"def_id\":13,\"market_id\":\"Base\",\"item_type\":\"Currencies\",\"item_id\":\"Gold\",\"item_amount\":500,\"weight\":3}]}"),
            ("Evolving", "{\"Evolving\":[{\"id\":1,\"stars\":2,\"duplicates\":1,\"amount\":2,\"source_stars\":1,\"same_element\":true,"
                + "\"currency_id\":\"Gold\",\"currency_amount\":1000}]}"),
            ("RangerLevels", "{\"RangerLevels\":[{\"level\":1,\"hp\":100,\"dps\":10,\"armor\":5},{\"level\":2,\"hp\":120,\"dps\":12,\"armor\":6}]}"),
            ("Heroes", "{\"Heroes\":[]}"),
            ("Weapons", "{\"Weapons\":[]}"),
            ("Elements", "{\"Elements\":[]}"),
            ("FightPositions", "{\"FightPositions\":[]}"),
            ("NotASheet", "{\"NotASheet\":[]}")
        };

        [Fact]
        public void SheetsAreParsedIntoTheirModelsAndLinkedToEachOther()
        {
            var definitionStorage = new DefinitionStorage();
            // Only the first storage gets the sheets below; the second is passed in empty.
            var definitions = new DefinitionsModel(definitionStorage, new DefinitionStorage());

            foreach (var (sheet, json) in Sheets)
            {
                // Every entry goes through LoadFromJson, including the empty Heroes, Weapons,
                // Elements and FightPositions sheets and NotASheet, whose id matches no model; the
                // test passes only if none of these loads throws.
                definitionStorage.LoadFromJson(sheet, json);
            }
            // Parse runs after every sheet is loaded; the assertions below check that references
            // between sheets resolve to the parsed objects themselves, not to copies.
            definitionStorage.Parse();

            // One ItemDefData is reachable both by def_id 101 and by id "boots_1", and its stat_N
            // columns become an ordered Stats list.
            ItemDefData boots = definitions.ItemDefModel.GetDefinition(101);
            Assert.Same(boots, definitions.ItemDefModel.GetDefinition("boots_1"));
            Assert.Equal(ItemType.Boots, boots.ItemType);
            Assert.Equal(2, boots.Stats.Count);
            // stat_1 names Armor by id, and the row's stat_1_value_is_percentage sets IsPercentage
            // on the first entry.
            Assert.Same(definitions.StatsDefModel.GetDefinition("Armor"), boots.Stats[0].Definition);
            Assert.True(boots.Stats[0].IsPercentage);
            // The second entry is the Dps definition, here looked up by its def_id 2, with
            // stat_2_value 3 read as a double.
            Assert.Same(definitions.StatsDefModel.GetDefinition(2), boots.Stats[1].Definition);
            Assert.Equal(3d, boots.Stats[1].Value);

            // Market.Base.ToString() gives "Base", the id of the only Markets row.
            MarketDefData market = definitions.MarketsDefModel.GetDefinition(Market.Base.ToString());
            Assert.Equal(2, market.items_count);
            // Of the three MarketRewards rows, only the two with market_id "Base" come back, in
            // sheet order; guild_boots, whose market is "Guild", is filtered out.
            var rewards = definitions.MarketRewardsDefModel.GetMarketRewardsDefinition(market.id);
            Assert.Equal(new[] { "base_boots", "base_gold" }, rewards.ConvertAll(r => r.id));
            // A reward's item_id resolves back to the same boots definition.
            Assert.Same(boots, definitions.ItemDefModel.GetDefinition(rewards[0].item_id));

            // The Evolving row is found by its stars value of 2, and its currency_amount reads as
            // a long.
            HeroEvolvingData evolving = definitions.HeroEvolvingDefModel.GetDefinitionByStars(2);
            Assert.Equal(1, evolving.duplicates);
            Assert.True(evolving.same_element);
            Assert.Equal(1000L, evolving.currency_amount);
            // No row has 3 stars, so this lookup, with true as its second argument, returns null.
            Assert.Null(definitions.HeroEvolvingDefModel.GetDefinitionByStars(3, true));

            // RangerLevels rows are looked up by level, so level 2 gives the second row, whose hp
            // is 120.
            Assert.Equal(120d, definitions.RangerLevelsDefModel.GetDefinition(2).hp);
        }

        [Fact]
        public void NumbersInADefinitionsFileReadTheSameOnADeviceWithCommaDecimals()
        {
            // The current culture is saved here and restored in finally, so de-DE does not leak
            // into later tests on this thread.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // de-DE writes decimals with a comma, so a culture-bound parse would misread
                // "1.5"; SimpleJSONParser must still give 1.5 for the version field.
                Assert.Equal(1.5, SimpleJSONParser.Parse("{\"version\":1.5,\"Stats\":[]}").GetData()["version"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
