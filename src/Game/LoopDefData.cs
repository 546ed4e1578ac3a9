using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// One city location; def_id is its Loop value. It unlocks at req_player_level, and -1 keeps
    /// it locked.
    /// </summary>
    [Serializable]
    public class LoopDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string name;
        public int req_player_level;

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
        }
    }
}
