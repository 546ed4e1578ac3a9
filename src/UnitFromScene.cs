/*
 * Holds team, hit points, damage, range and facing for a scene-placed unit.
 */
using UnityEngine;

public class UnitFromScene : MonoBehaviour {
    public int Team;
    
    public int Hp;
    
    public int Damage;
    
    public int Range;

    internal bool IsLookingLeft;
}
