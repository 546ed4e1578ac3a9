/*
 * Serializable container for all hero records, the definition ids ever owned, and the storage
 * capacity, which starts at 0 until set.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine;

[Serializable]
public class HeroesSessionData : ISessionData
{
    public List<DalleMex.Game.HeroSessionData> Heroes;
    public List<int> OwnedHeroes;
    public int Capacity;
    public HeroesSessionData()
    {
        Heroes = new List<DalleMex.Game.HeroSessionData>();
        OwnedHeroes = new List<int>();
    }
    
}
