/*
 * Common base type for the headquarters tabs; adds nothing to TabBehaviour.
 */
namespace DalleMex.Presentation
{
public class HeadquartersTabBehaviour : TabBehaviour
{
    
}
}
