using DalleMex.Common;

public partial class CurrencyBehaviour
{
    /// <summary>
    /// Asks the currency bar to show its buy button.
    /// </summary>
    public struct ShowCurrencyBuyEvent : IEvent
    {
    }

    /// <summary>
    /// Asks the currency bar to hide its buy button.
    /// </summary>
    public struct HideCurrencyBuyEvent : IEvent
    {
    }
}
