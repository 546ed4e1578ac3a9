/*
 * Turns a separator-delimited name into camel or pascal case with a regex, so that command-line
 * names can match field names. Any other case type returns the name unchanged.
 */
using System.Text.RegularExpressions;

namespace DalleMex.CLI
{
    public sealed class Capitalization
    {
        private readonly CaseType _caseType;
        private readonly char _separator;

        public Capitalization(CaseType caseType, char separator)
        {
            _separator = separator;
            _caseType = caseType;
        }

        public string Change(string name)
        {
            string patthern = string.Empty;
            string result = string.Empty;
            switch (_caseType)
            {
                case CaseType.Camel:
                    // Each separator plus the word character after it is replaced by that
                    // character uppercased: with '-', "max-count" becomes "maxCount".
                    patthern = _separator + "\\w";
                    result = Regex.Replace(name, patthern, new MatchEvaluator(EvaluatorHandler));
                    break;
                case CaseType.Pascal:
                    // Also uppercases the first character of the name, so "max-count" becomes
                    // "MaxCount".
                    patthern = "^\\w|" + _separator + "\\w";
                    result = Regex.Replace(name, patthern, new MatchEvaluator(EvaluatorHandler));
                    break;
                default:
                    return name;
            }

            return result;
        }

        private string EvaluatorHandler(Match match)
        {
            // Drops the separator, keeps the single remaining character and uppercases it. For the
            // start-of-name match there is no separator to drop.
            string result = match.Value.Replace(_separator.ToString(), string.Empty).Substring(0,1).ToUpper();
            return result;
        }
    }
}
