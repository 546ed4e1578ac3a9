/*
 * Saved tutorial state: the names of enabled tutorial groups, which start out empty.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class TutorialSessionData : ISessionData
    {
        public List<string> EnabledGroups = new List<string>();
    }
}
