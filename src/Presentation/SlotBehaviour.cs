/*
 * Base type for slot views such as weapon slots.
 */
namespace DalleMex.Presentation
{
    public class SlotBehaviour : Behaviour 
    {
    }
}
