namespace DalleMex.FightCore
{
    /// <summary>
    /// Placeholder type of Skill's StateMachine field, which no skill sets or reads.
    /// </summary>
    public class StateMachine
    {
    }
}
