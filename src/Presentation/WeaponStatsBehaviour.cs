/*
 * Shows a list of stats in a fixed set of pre-placed slots.
 */
using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class WeaponStatsBehaviour : Behaviour
    {
        public void Draw(List<StatData> stats)
        {
            var i = 0;
            
            foreach (var stat in Stats)
            {
                stat.gameObject.SetActive(false);
            }

            // Stats without a Definition are skipped and use no slot. Stats beyond the slot count
            // stay hidden, so five valid stats with three slots show only the first three.
            foreach (var stat in stats)
            {
                if (stat.Definition == null)
                {
                    continue;
                }

                if (i < Stats.Length)
                {
                    var s = Stats[i];
                    s.gameObject.SetActive(true);
                    s.SetData(stat);
                }

                i++;
            }
        }

        public WeaponStatBehaviour[] Stats;
    }
}
