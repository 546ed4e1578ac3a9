/*
 * RemoveFromUnit takes no unit, so an effect must keep the view passed to AddToUnit.
 */
namespace DalleMex.Presentation
{
	public interface IUnitEffect
	{
		void AddToUnit(UnitView unitView);

		void RemoveFromUnit();
	}
}
