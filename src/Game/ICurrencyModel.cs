/*
 * Currency lookups by GameCurrency, plus creation of CurrencyData from raw values.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface ICurrencyModel
	{
		List<CurrencyData> PlayerCurrencies { get; }

		string GetCurrencySpriteId(GameCurrency currencyId);

		long GetCurrencyAmount(GameCurrency gameCurrency);

		/// <summary>
		/// Takes the id as an int, so a caller passes (int)GameCurrency.Gold, which is 1.
		/// </summary>
		CurrencyData CreateNewCurrencyData(int currencyId, long amount);

		CurrencyData GetCurrencyData(GameCurrency currencyId);

		string GetCurrencyIconId(GameCurrency currencyType);
	}
}
