/*
 * Serializable record holding one hero lock as an integer lock type.
 */
using System;
using UnityEngine;
namespace DalleMex.Game
{
    [Serializable]
    public class HeroLockSessionData
    {
        public int LockType;
    }
}
