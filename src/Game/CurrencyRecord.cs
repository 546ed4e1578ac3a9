/*
 * Holds a currency identifier string and returns it unchanged from GetId.
 */
namespace DalleMex.Game
{
    public struct CurrencyRecord
    {
        public string IdCurrency;

        public string GetId()
        {
            return IdCurrency;
        }
    }
}
