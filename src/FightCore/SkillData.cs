/*
 * Serializable base configuration for skills. Equality and hash use Id only, so two records with
 * the same Id compare equal whatever their other fields hold. SkillFactory derives the skill type
 * from this type's name.
 */
using System;

namespace DalleMex.FightCore
{
    [Serializable]
    public class SkillData
    {
        public string Id;
        public int LevelRequired;
        public bool Enabled;
        public string NextSkillId;
        public string IconId;

        /// <summary>
        /// Virtual hook with an empty body here.
        /// </summary>
        public virtual void Parse()
        {
        }

        public override string ToString()
        {
            return "[ SkillData " + Id + "]";
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is SkillData)) {
                return false;
            }

            SkillData p = (SkillData) obj;
            if (Id != p.Id) {
                return false;
            }
            
            return true;
        }
        
        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }
    }
}
