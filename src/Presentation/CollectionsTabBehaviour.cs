/*
 * A tab that adds nothing of its own to the inherited TabBehaviour.
 */
namespace DalleMex.Presentation
{
    public class CollectionsTabBehaviour : TabBehaviour
    {
    }
}
