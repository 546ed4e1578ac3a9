/*
 * Empty subclass of Buff that the effect classes here derive from; it adds no members.
 */
namespace DalleMex.FightCore
{
    public class CustomBuff : Buff
    {
    }
}
