/*
 * Wraps the item stacks as a progress block stored under the key "item_storage", and hands the
 * same ItemsSessionData object out through GetData and takes a replacement through SetData.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Progress block for item stacks under the key "item_storage".
    /// </summary>
    [Serializable]
    public class ItemsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "item_storage";
        public ItemsSessionData Data;

        public ItemsEnvelope()
        {
            Data = new ItemsSessionData();
        }

        public override string Key
        {
            get { return Id; }
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // The cast throws for any other ISessionData type.
            Data = (ItemsSessionData) sessionData;
        }
    }
}
