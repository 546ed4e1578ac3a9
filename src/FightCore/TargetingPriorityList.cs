/*
 * Holds targeting buffs in buckets indexed by their Priority and decides which focus wins. The
 * winner is the last-added buff in the highest non-empty bucket, or Nearest when there is none.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class TargetingPriorityList
    {
        private readonly List<List<BaseTargetingBuff>> _list =
            new List<List<BaseTargetingBuff>>();


        public void RemoveTargeting(BaseTargetingBuff targetingBuff)
        {
            // The buff's Priority must already have a bucket, which means a buff of that or a
            // higher priority was added before.
            _list[targetingBuff.Priority].Remove(targetingBuff);
        }


        public void AddTargeting(BaseTargetingBuff targetingBuff)
        {
            // Pads with empty buckets so Priority can be used as an index; for example, priority 3
            // on an empty list adds four buckets.
            while (_list.Count <= targetingBuff.Priority)
            {
                _list.Add(new List<BaseTargetingBuff>());
            }

            _list[targetingBuff.Priority].Add(targetingBuff);
        }


        public TargetingPriority GetPriority()
        {
            TargetingPriority fallback = TargetingPriority.Nearest;
            for (var i = _list.Count - 1; i >= 0; i--)
            {
                if (_list[i].Count > 0)
                {
                    return _list[i][_list[i].Count - 1].Focus;
                }
            }

            return fallback;
        }
    }
}
