/*
 * Empty base type for open data; null is passed where a popup needs none.
 */
namespace DalleMex.Presentation
{
  public class PopupProperties
  {
  }
}
