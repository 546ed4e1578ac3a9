/*
 * Serializable definition container whose Data property reads and writes the same Evolving list,
 * which satisfies DefData<HeroEvolvingData>.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine;

namespace DalleMex.Game
{

  [Serializable]
  public struct HeroesEvolvingData : DefData<HeroEvolvingData>
  {
    public List<HeroEvolvingData> Evolving;

    public List<HeroEvolvingData> Data
    {
      get { return Evolving; }
      set { Evolving = value; }
    }
  }
}
