namespace DalleMex.FightCore
{
    /// <summary>
    /// The seeded random source of fights and bots: Match3Random's generator, seeded through Seed.
    /// Int excludes its upper bound.
    /// </summary>
    public class MRandom : Match3Random
    {
    }
}
