/*
 * JSON array node that keeps child nodes and string items in two separate lists. Both Add
 * overloads ignore the key or token name they are given. Callers read the items back through
 * GetArray and GetStringArray.
 */
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class JSONArray : JSONNode
    {
        #region Variables
        private readonly List<JSONNode> _array = new List<JSONNode>();
        private readonly List<string> _stringArray = new List<string>();
        #endregion

        #region Public
        public override void Add(string key, JSONNode aItem)
        {
            _array.Add(aItem);
        }

        public override void Add(string tokenName, string aItem)
        {
            _stringArray.Add(aItem);
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller change this node.
        /// </summary>
        public List<JSONNode> GetArray()
        {
            return _array;
        }

        public List<string> GetStringArray()
        {
            return _stringArray;
        }
        #endregion
    }
}
