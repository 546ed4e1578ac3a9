/*
 * Tab button contract with callbacks for being selected and unselected.
 */
namespace DalleMex.Presentation{
	public interface ITabButtonElement
	{
		void OnSelect();

		void OnUnselect();
	}
}
