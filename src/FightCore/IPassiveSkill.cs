namespace DalleMex.FightCore
{
    /// <summary>
    /// Marks a skill that works on its own, from triggers or when added, rather than being cast.
    /// </summary>
    public interface IPassiveSkill
    {
    }
}
