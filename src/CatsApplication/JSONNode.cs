/*
 * Base JSON node that stores string, bool and number values by token name in one dictionary.
 * Subclasses override the node overload of Add, which does nothing here, and the string overload.
 */
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class JSONNode
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual void Add(string tokenName, string aItem)
        {
            // A repeated string key is logged and the first value is kept.
            if (!_data.ContainsKey(tokenName))
            {
                _data.Add(tokenName, aItem);
            } else {
                Log.Debug("add string - duplicity: " + tokenName);
            }
        }

        public void Add(string tokenName, bool aItem)
        {
            // Unlike the string overload, a repeated key here makes Dictionary.Add throw
            // ArgumentException.
            _data.Add(tokenName, aItem);
        }

        public void Add(string tokenName, double aItem)
        {
            _data.Add(tokenName, aItem);
        }

        public string GetField(string key)
        {
            // A missing key yields an empty string. A stored bool or number yields null, because
            // the as cast fails.
            if (_data.ContainsKey(key))
            {
                return _data[key] as string;
            }
            return string.Empty;
        }

        public Dictionary<string, object> GetData()
        {
            return _data;
        }
    }
}
