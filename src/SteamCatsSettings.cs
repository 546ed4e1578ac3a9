/*
 * Settings asset created from the editor menu, holding one fight-test-build flag that is off by
 * default.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SteamCatsSettings", menuName = "Cats/Settings", order = 1)]
public class SteamCatsSettings : ScriptableObject
{
    public bool IsFightTestBuild = false;
}
