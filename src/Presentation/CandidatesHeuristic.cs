/*
 * Cuts the candidate pool down before the combinatorial search by taking at most numberOfSlots
 * candidates for each requirement code from 0 to numberOfRequirementCategories. Each code's list
 * is walked from the end, which holds the weakest when sorted by descending power, collecting
 * candidates that each reach minPower. Any gaps are then filled from the front with the strongest
 * candidates not yet taken. The returned list is the instance's own field and is cleared on the
 * next call.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
public class CandidatesHeuristic
    {
        private readonly List<QuestCandidate> _candidates;

        public CandidatesHeuristic()
        {
            _candidates = new List<QuestCandidate>();
        }

        public List<QuestCandidate> FindBestCandidates(Dictionary<int, List<QuestCandidate>> candidatesDict, int numberOfRequirementCategories, int minPower, int numberOfSlots)
        {
            _candidates.Clear();
            List<QuestCandidate> topHeroes = new List<QuestCandidate>();
            for (int requirements = 0; requirements <= numberOfRequirementCategories; requirements++)
            {
                topHeroes.Clear();
                // Every code in the range must be a key, or the lookup throws. Example: slots 4,
                // powers 9000, 6000, 3000, 1000 and minPower 2500 take 3000, 6000, 9000 from the
                // back, then 1000 from the front.
                var max = candidatesDict[requirements].Count - 1;
                for (int i = max; i >= 0; i--)
                {
                    if (candidatesDict[requirements][i].Power >= minPower)
                    {
                        topHeroes.Add(candidatesDict[requirements][i]);
                    }

                    if (topHeroes.Count == numberOfSlots)
                    {
                        break;

                    }
                }
                if (topHeroes.Count < numberOfSlots)
                {
                    for (int i = 0; i < numberOfSlots; i++)
                    {
                        if (i < candidatesDict[requirements].Count && !topHeroes.Contains(candidatesDict[requirements][i]))
                        {
                            topHeroes.Add(candidatesDict[requirements][i]);
                        }

                        if (topHeroes.Count == numberOfSlots)
                        {
                            break;

                        }
                    }
                }

                // topHeroes is cleared for each code, so only this code's heroes are added here.
                foreach (var candidate in topHeroes)
                {
                    _candidates.Add(candidate);
                }
            }

            return _candidates;
        }
    }
}
