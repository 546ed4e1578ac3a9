/*
 * Chooses heroes to fill a guild quest's slots. FindCandidates prepares candidates grouped by keys
 * 0 to NumberOfRequirementCombinations and tries up to three stages, returning the first non-empty
 * result, or an empty list if all three fail. The first stage runs the combinator on every
 * candidate. The second stage preselects candidates by heuristic aiming at the average power per
 * slot. The third stage preselects aiming at the whole quest power. CheckRequirements uses the
 * same preparer and combinator to judge a hero set the player picked. The three helpers are
 * created once and reused, so the preparer's counts reflect its latest Prepare call.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class QuestSlotsFiller
    {
        /// <summary>
        /// Combination limit given to the combinator in the heuristic stages; the first stage
        /// passes 1000000 and its fallbacks pass 1000.
        /// </summary>
        private const int MaxCombinations = 32760;

        private readonly CandidatesCombinator _candidatesCombinator;
        private readonly CandidatesHeuristic _candidatesHeuristic;
        private readonly CandidatesPreparer _candidatesPreparer;

        public QuestSlotsFiller()
        {
            _candidatesCombinator = new CandidatesCombinator();
            _candidatesPreparer = new CandidatesPreparer();
            _candidatesHeuristic = new CandidatesHeuristic();
        }

        public List<QuestCandidate> FindCandidates(List<IHeroDataReadOnly> heroes, GuildQuestDefData questDefinition)
        {
            var candidatesDict = _candidatesPreparer.Prepare(heroes, questDefinition);
            // This count is read from the preparer after Prepare, so it reflects the current
            // heroes and quest.
            int numberOfRequirementCombinations = _candidatesPreparer.NumberOfRequirementCombinations;
            int minPower = questDefinition.power;
            int numberOfSlots = questDefinition.slots;
            // Float division, then truncation: a quest needing 1000 power with 3 slots gives
            // 333.33, which becomes 333.
            int powerPerSlots = (int)((float)questDefinition.power / (float)questDefinition.slots);

            List<QuestCandidate> resultList;
            Debug.Log("-------- 1. TryFillFromAllCandidates -----------");
            resultList = TryFillFromAllCandidates(candidatesDict, numberOfRequirementCombinations, numberOfSlots, minPower);

            // The second stage runs only when the exhaustive stage found nothing, and its
            // heuristic target is the average power per slot.
            if (resultList.Count == 0)
            {
                Debug.Log("-------- 2. TryFillByHeuristic -----------");
                // simple heuristic
                resultList = TryFillByHeuristic(candidatesDict, numberOfRequirementCombinations, numberOfSlots, minPower, powerPerSlots);
            }

            if (resultList.Count == 0)
            {
                Debug.Log("-------- 3. TryFillByHeuristic -----------");
                // simple heuristic - return at least, set total power won't be satisfactory.
                resultList = TryFillByHeuristic(candidatesDict, numberOfRequirementCombinations, numberOfSlots, minPower, minPower);
            }

            return resultList;
        }

        public CandidatesCombinator.CheckResult CheckRequirements(List<IHeroDataReadOnly> heroes, GuildQuestDefData questDefinition)
        {
            // Prepare must run first, because GetCandidatesList and
            // NumberOfRequirementCombinations both read what it produced.
            _candidatesPreparer.Prepare(heroes, questDefinition);
            var result = _candidatesCombinator.CheckRequirementsAndPower(_candidatesPreparer.GetCandidatesList(),
                _candidatesPreparer.NumberOfRequirementCombinations, questDefinition.power);

            // The hero count must equal the slot count exactly. Having too few or too many heroes
            // marks the check unfulfilled, even if the requirements and power are met.
            if (heroes.Count != questDefinition.slots)
            {
                result.Fulfilled = false;
            }

            return result;
        }

        /// <summary>
        /// Try to fill quest dictionary from all candidates
        /// </summary>
        private List<QuestCandidate> TryFillFromAllCandidates(Dictionary<int, List<QuestCandidate>> candidatesDict, int numberOfRequirementCombinations,
            int numberOfSlots, int minPower)
        {
            List<QuestCandidate> forCombinations = new List<QuestCandidate>();

            // The bound is inclusive: with a count of 2, groups 0, 1 and 2 are merged. Every key
            // in that range must exist in the dictionary.
            for (int index = 0; index <= numberOfRequirementCombinations; index++)
            {
                var group = candidatesDict[index];
                foreach (var candidate in group)
                {
                    forCombinations.Add(candidate);
                }
            }

            // The first attempt uses the large limit and the flags true, false. The two fallbacks
            // below run only when it returns nothing.
            var resultList = _candidatesCombinator.GetCandidates(minPower, forCombinations,
                numberOfSlots, numberOfRequirementCombinations, 1000000, true, false);

            if (resultList.Count > 0)
            {
                return resultList;
            }

            // if max polynom failed, try repeatable / greedy algorithms

            var repeatableResult = _candidatesCombinator.GetCandidates(minPower, forCombinations, numberOfSlots,
                numberOfRequirementCombinations, 1000, false, true);

            var greedyResult = _candidatesCombinator.GetCandidates(minPower, forCombinations, numberOfSlots,
                numberOfRequirementCombinations, 1000, false, false);

            // Both fallback results are summed so their total power can be compared; an empty
            // result sums to 0.
            double repeatablePowerResult = CalculatePower(repeatableResult);
            double greedyPowerResult = CalculatePower(greedyResult);

            var bestResult = repeatablePowerResult;
            var listResult = repeatableResult;
            // The greedy result replaces the repeatable one when it is non-empty and either the
            // repeatable one is empty or the greedy summed power is lower.
            if (greedyResult.Count > 0 && (repeatableResult.Count == 0 || greedyPowerResult < bestResult))
            {
                // Worked case: repeatable totals 5000 and greedy totals 4800, so greedy is
                // returned. If repeatable is empty, greedy is returned whatever its total. If both
                // are empty, the empty repeatable result is returned.
                listResult = greedyResult;
            }

            return listResult;
        }

        private double CalculatePower(List<QuestCandidate> resultList)
        {
            // Adds up candidate.Power across the list; an empty list gives 0.
            double power = 0;
            foreach (var candidate in resultList)
            {
                power += candidate.Power;
            }

            return power;
        }

        /// <summary>
        /// Find quest by simple heuristic for the case when powerful heroes do not allow to reach requirements.
        /// </summary>
        public List<QuestCandidate> TryFillByHeuristic(Dictionary<int, List<QuestCandidate>> candidatesDict, int numberOfRequirementCombinations,
            int numberOfSlots, int minPower, int heuristicPower)
        {
            // The heuristic preselects candidates toward heuristicPower. The combinator then
            // checks them against minPower, so heuristicPower only shapes which heroes are
            // considered.
            var bestCandidates =
                _candidatesHeuristic.FindBestCandidates(candidatesDict, numberOfRequirementCombinations, heuristicPower, numberOfSlots);
            var resultList = _candidatesCombinator.GetCandidates(minPower, bestCandidates, numberOfSlots,
                numberOfRequirementCombinations, MaxCombinations, false, false);

            return resultList;
        }
    }
}
