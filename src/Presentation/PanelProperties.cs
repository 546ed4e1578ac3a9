/*
 * Empty base for the data each panel is opened with.
 */
namespace DalleMex.Presentation {

	public class PanelProperties
    {
    }
}
