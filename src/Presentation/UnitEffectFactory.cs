/*
 * Maps a buff to the unit effect shown for it. Only Stun and Freeze yield an effect, with a new
 * instance per call; every other type, listed or not, returns null, so callers must handle null.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public static class UnitEffectFactory
    {
        public static IUnitEffect GetEffect(Buff buff)
        {
            var buffType = buff.Type;
            switch (buffType)
            {
                case BuffType.Buff:
                    return null;
                case BuffType.PassiveSkill:
                    return null;
                case BuffType.Aura:
                    return null;
                case BuffType.Stun:
                    return new StunUnitEffect();
                case BuffType.Taunt:
                    return null;
                case BuffType.Freeze:
                    return new FreezeUnitEffect();
                default:
                    return null;
            }
        }
    }
}
