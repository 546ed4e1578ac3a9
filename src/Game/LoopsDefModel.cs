/*
 * Binds the generic definition model to the loops table, adding nothing.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class LoopsDefModel : DefModel<LoopsDefData, LoopDefData>
    {
    }
}
