/*
 * A tower definition row: every enemy definition field plus an icon, mapped to the Tower table.
 */
using System;
using SQLite4Unity3d;

namespace DalleMex.Game
{
    [Serializable, Table("Tower")]
    public class TowerDefData : EnemyDefData
    {
        public string icon;
    }
}
