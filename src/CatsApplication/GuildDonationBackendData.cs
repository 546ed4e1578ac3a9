/*
 * Serializable guild donation record holding a level and a gold amount.
 */
using System;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildDonationBackendData
    {
        public int level;
        public int gold;
    }
}
