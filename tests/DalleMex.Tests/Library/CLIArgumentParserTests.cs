/*
 * Checks that a Pascal-case parser maps the kebab names player-id and name onto PlayerId and Name,
 * drops the quotes around 'Tom', and does not fail on the arguments it cannot use.
 */
using DalleMex.CLI;
using Xunit;

namespace DalleMex.Tests.Library
{
    public class CLIArgumentParserTests
    {
        public class Options
        {
            public int PlayerId;
            public string Name;
        }

        [Fact]
        public void NameValueArgumentsFillTheFieldsAndTheRestIsSkipped()
        {
            var parser = new CLIArgumentParser<Options>(CaseType.Pascal);

            Options options = parser.Parse(new[] { "/path/to/player", "player-id=42", "name='Tom'", "unknown=1", "name" });

            Assert.Equal(42, options.PlayerId);
            Assert.Equal("Tom", options.Name);
        }
    }
}
