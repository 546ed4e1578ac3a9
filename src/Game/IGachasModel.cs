/*
 * Per-Gacha free timer and free check, plus prices for one or ten pulls.
 */
namespace DalleMex.Game
{
	public interface IGachasModel
	{
		double SecondsToFreeGacha(Gacha gachaId);
		bool CheckFreeGacha(Gacha gachaId);
		Price GetPriceForOneGacha(Gacha gachaId);
		Price GetPriceForTenGacha(Gacha gachaId);
	}
}
