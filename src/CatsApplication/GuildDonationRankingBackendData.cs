/*
 * Serializable donation ranking entry: player details, donated gold and an order value.
 */
using System;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildDonationRankingBackendData
    {
        public PlayerDetailBackendData player;
        public int gold;
        public int order;
    }
}
