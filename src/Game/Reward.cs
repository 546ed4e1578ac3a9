/*
 * A granted reward: its kind, item id, amount and level. The kind is kept as the string Type, and
 * the RewardType property converts to and from it, with JsonIgnore keeping only the string in
 * Newtonsoft JSON.
 */
using Shared.Utils;
using Newtonsoft.Json;

namespace DalleMex.Game
{
	public struct Reward
	{
        public string Type;
		public int TypeId;
		public long Amount;
		public int Level;

		public int GetId()
		{
			return TypeId;
		}

		public long GetAmount()
		{
			return Amount;
		}

        public static Reward GetCurrencyReward(GameCurrency currency, int amount)
        {
            return GetCurrencyReward((int)currency, amount);
        }
        
        public static Reward GetCurrencyReward(int currencyId, int amount)
        {
            return new Reward()
            {
                RewardType = RewardType.Currencies,
                TypeId = currencyId,
                Amount = amount
            };
        }

        [JsonIgnore]
        public RewardType RewardType
        {
            get => Type.ToEnum<RewardType>();
            set => Type = value.ToString();
        }
	}
}
