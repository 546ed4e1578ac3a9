/*
 * Groups lists of units, skills, items and buffs with a 20-slot unit array, all allocated when an
 * instance is created.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore {
    public class SharedLists {
        public Unit Unit;
        public List<Unit> Units = new List<Unit>();
        public List<Unit> Units2 = new List<Unit>();
        public Unit[] UnitsArray = new Unit[20];
        public List<Skill> Skills = new List<Skill>();
        public List<Item> Items = new List<Item>();
        public List<Buff> Buffs = new List<Buff>();
    }
}
