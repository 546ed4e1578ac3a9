/*
 * Panels that can be addressed; None is the zero default value.
 */
namespace DalleMex.Presentation{	public enum Panel
	{
		None,
		CurrenciesUI,
		FlyingTexts
	}
}
