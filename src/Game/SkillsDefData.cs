/*
 * Wraps the list of skill definitions; Data gets and sets the Skills field itself, so both names
 * refer to the same list.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public struct SkillsDefData : DefData<SkillDefData>
    {
        public List<SkillDefData> Skills;
        public List<SkillDefData> Data { get { return Skills; } set { Skills = value; } }
    }
}
