using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// One kind of app mail and its up to four rewards; a slot with an empty type gives nothing.
    /// </summary>
    [Serializable]
    public class AppMailDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string reward_1_type;
        public string reward_1_id;
        public long reward_1_amount;
        public string reward_2_type;
        public string reward_2_id;
        public long reward_2_amount;
        public string reward_3_type;
        public string reward_3_id;
        public long reward_3_amount;
        public string reward_4_type;
        public string reward_4_id;
        public long reward_4_amount;

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
        }
    }
}
