/*
 * Hands out the presentation context's pools, as TowerScrollModel does on Awake.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Presentation
{
    public class PoolsGetter : PixelModel<PresentationContext>
    {
        public PoolsBehaviour GetPools()
        {
            return Context.Pools;
        }
    }
}
