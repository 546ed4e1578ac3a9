using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// The last instance id given to a hero or weapon.
    /// </summary>
    [Serializable]
    public class InstanceIdSessionData : ISessionData
    {
        public int LastId;
    }
}
