/*
 * Object node that maps keys to child nodes; adding under an existing key replaces the old child.
 * Scalar values still go to the base dictionary.
 */
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class JSONObject : JSONNode
    {
        #region Variables
        private readonly Dictionary<string, JSONNode> _nodes = new Dictionary<string, JSONNode>();
        #endregion

        #region Public
        public override void Add(string aKey, JSONNode aItem)
        {
            if (_nodes.ContainsKey(aKey))
            {
                _nodes[aKey] = aItem;
            }
            else
            {
                _nodes.Add(aKey, aItem);
            }
        }

        public JSONNode GetNode(string key)
        {
            // Throws KeyNotFoundException for an unknown key instead of returning null.
            return _nodes[key];
        }
        #endregion
    }
}
