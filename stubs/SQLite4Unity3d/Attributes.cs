// Stand-in for the SQLite4Unity3d plugin (sqlite-net for Unity): the table and primary-key
// attributes that the definition rows carry.
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
