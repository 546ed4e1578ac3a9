/*
 * Fills a new T from command-line arguments of the form name=value. Each name is recased by
 * Capitalization and matched to a public field of T, and the value is converted to that field's
 * type. Arguments without the value separator, or whose recased name matches no field, are
 * skipped.
 */
using System;
using System.Reflection;

namespace DalleMex.CLI
{
    public class CLIArgumentParser<T> where T : new()
    {
        private readonly CaseType _caseType;
        private readonly char _nameSeparator;
        private readonly char _valueSeparator;
        
        private readonly Capitalization _capital;

        public CLIArgumentParser(CaseType caseType, char nameSeparator = '-', char valueSeparator = '=')
        {
            _nameSeparator = nameSeparator;
            _valueSeparator = valueSeparator;
            _caseType = caseType;
            _capital = new Capitalization(caseType, nameSeparator);
        }

        public CaseType CaseType => _caseType;
        public char NameSeparator => _nameSeparator;
        public char ValueSeparator => _valueSeparator;

        /// <summary>
        /// Reads the process arguments. The first element is normally the executable path, which is
        /// skipped like any other argument that has no value separator.
        /// </summary>
        public T Parse()
        {
            string[] arguments = Environment.GetCommandLineArgs();
            T result = Parse(arguments);
            return result;
        }
        
        public T Parse(string[] arguments)
        {
            T result = new T();
            foreach (var argument in arguments)
            {
                string argumentWithoutQuotes = argument.Replace("\"", string.Empty).Replace("'", string.Empty);
                // Quote characters are stripped from the whole argument first. Only the text
                // between the first separator and any second one is used: with '=', "a=b=c" sets a
                // to "b".
                string[] data = argumentWithoutQuotes.Split(_valueSeparator);
                if (data.Length <= 1)
                {
                    continue;
                }

                string argumentName = _capital.Change(data[0]);
                string argumentValue = data[1];
                FieldInfo information = result.GetType().GetField(argumentName);
                if (information == null)
                {
                    continue;
                }
                // Convert.ChangeType throws on text that does not fit the field type, and that
                // exception leaves Parse.
                object convertedValue = Convert.ChangeType(argumentValue, information.FieldType);
                // SetValue works on this boxed object, which is then unboxed back, so a struct T
                // keeps the assigned value instead of losing it on a discarded copy.
                object boxedResult = result;
                information.SetValue(boxedResult, convertedValue);
                result = (T) boxedResult;

            }
            return result;
        }
    }
}
