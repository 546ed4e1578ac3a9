/*
 * Serializable data type with no fields, accepted by EmptySkill.SetData.
 */
using System;

namespace DalleMex.FightCore {
    [Serializable]
    public class EmptySkillData : SkillData {
        
    }
}
