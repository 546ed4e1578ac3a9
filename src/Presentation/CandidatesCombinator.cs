/*
 * Picks a group of quest candidates that fills a fixed number of slots, covers exactly a required
 * bit mask of requirement codes and reaches a minimum total power. GetCandidates first rejects
 * pools that cannot match, then orders the list and runs the recursive BuildList search. The
 * search shares its state with GetCandidates through fields: the group being built, the best
 * group, its power and a check counter. One instance must therefore run only one search at a time.
 * The returned list is empty when nothing is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class CandidatesCombinator
    {
        public struct CheckResult
        {
            public BitArray BinaryCheck;
            public double Power;
            public bool Fulfilled;
        }
        // variables in recursion
        private int _numberOfCheck;
        private int _numberOfSlots;
        private List<QuestCandidate> _resultList;
        /// <summary>
        /// Lowest-power qualifying group seen so far, copied from _resultList because that list
        /// keeps changing while the search backtracks.
        /// </summary>
        private List<QuestCandidate> _bestList;
        //variables set
        private int _maxChecks;

        private double _bestPower;
        private bool _fullSearch;

        /// <summary>
        /// numberOfRequirementCategories is used as a target bit mask, not a count: a group passes
        /// only when the OR of its codes equals it. Example: with a mask of 3, codes 1 and 2
        /// together pass, but codes 1 and 3 do not.
        /// </summary>
        public List<QuestCandidate> GetCandidates(int minPower, List<QuestCandidate> bestCandidates, int numberOfSlots,
            int numberOfRequirementCategories, int maxChecks = 0, bool fullSearch = false,
            bool shuffle = false)
        {
            // The stored limit is one less than given, so with maxChecks = 0 it becomes -1, which
            // means no limit.
            _maxChecks = maxChecks-1;
            _resultList = new List<QuestCandidate>();
            _bestList = new List<QuestCandidate>();
            _numberOfSlots = numberOfSlots;
            _fullSearch = fullSearch;

            if (CheckRequirements(bestCandidates, numberOfRequirementCategories))
            {
                bestCandidates.Sort((x, y) => SortByPowerDescending(x,y));

                if (CheckPower(bestCandidates, minPower))
                {
                    // The order decides which group is found first when the search stops at the
                    // first match. With fullSearch and no shuffle, the list stays in descending
                    // power order.
                    if (shuffle)
                    {
                        bestCandidates.Shuffle();
                    }
                    else if (!fullSearch)
                    {
                        bestCandidates.Sort((x, y) => SortByRequirementsAscending(x, y));
                    }

                    _numberOfCheck = 0;
                    _bestPower = -1;
                    BuildList(bestCandidates, numberOfRequirementCategories, minPower);

                    // Full search backtracks out of every group, so _resultList ends empty and the
                    // kept best group must be returned instead.
                    if (_fullSearch && _bestPower != -1)
                    {
                        _resultList = _bestList;
                    }

                    Log.Debug("Result: " + (_resultList.Count > 0) + ", number of checks: " + _numberOfCheck);
                    string candidates = "Candidates: ";
                    foreach ( var result in _resultList)
                    {
                        candidates += "id: " + result.Id + ", pwr: " + result.Power+ ", req: "+ result.RequirementsCode+" | ";
                    }

                    Log.Debug(candidates);
                }
                else
                {
                    UnityEngine.Debug.Log("Result: false");
                }
            }
            else
            {
                UnityEngine.Debug.Log("Result: false");
            }

            // When the search stopped early, the returned members are still flagged Used; clearing
            // the flags lets the same objects be searched again.
            foreach (var candidate in _resultList)
            {
                candidate.Used = false;
            }

            return _resultList;
        }

        /// <summary>
        /// Sums the first _numberOfSlots candidates and returns true as soon as the running sum
        /// reaches power, which on a descending list tells whether the strongest group can qualify.
        /// Example: slots 4, powers 5000, 3000, 2000, 1000 and power 9000 give 5000, 8000, 10000,
        /// so it returns true at the third entry.
        /// </summary>
        private bool CheckPower(List<QuestCandidate> candidates, int power)
        {
            double total = 0;
            for (int i = 0; i < _numberOfSlots; i++)
            {
                if (i < candidates.Count)
                {
                    total += candidates[i].Power;
                    if (total >= power)
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first search in which every level scans the whole list from the start, so groups
        /// are ordered selections and the same set is checked once per order. A check is counted
        /// each time the group reaches _numberOfSlots members. Once the counter passes _maxChecks,
        /// every level returns false and removes its own candidate on the way up. The method
        /// returns true only when a match ends the search early.
        /// </summary>
        private bool BuildList(List<QuestCandidate> bestCandidates, int requirementsFlag, int minPower)
        {
            int n = bestCandidates.Count;
            bool foundResult = false;
            for (int i = 0; i < n; i++)
            {
                // Example: maxChecks 5 is stored as 4, so the search stops after the fifth
                // completed check.
                if (_maxChecks >= 0 && _numberOfCheck > _maxChecks)
                {
                    return foundResult;
                }

                QuestCandidate candidate = bestCandidates[i];
                if (!candidate.Used)
                {
                    candidate.Used = true;
                    _resultList.Add(candidate);
                    if (_resultList.Count == _numberOfSlots)
                    {
                        _numberOfCheck++;
                        foundResult = CheckRequirementsAndPower(_resultList, requirementsFlag, minPower).Fulfilled;
                        if (foundResult)
                        {
                            double power = CalculatePower(_resultList);
                            // The strict comparison keeps the first of several equally strong
                            // groups.
                            if (power < _bestPower || _bestPower == -1)
                            {
                                _bestPower = power;
                                _bestList.Clear();
                                foreach (var result in _resultList)
                                {
                                    _bestList.Add(result);
                                }
                            }
                            
                            if (!_fullSearch)
                            {
                                return foundResult;
                            }

                            foundResult = false;
                        }
                    }
                    else
                    {
                        foundResult = BuildList(bestCandidates, requirementsFlag, minPower);
                        if (foundResult && !_fullSearch)
                        {
                            return foundResult;
                        }

                        foundResult = false;
                    }

                    candidate.Used = false;
                    _resultList.Remove(candidate);
                }
            }

            return foundResult;
        }

        /// <summary>
        /// A group is fulfilled only when the OR of its codes equals requirements exactly and its
        /// power reaches power. Example: codes 1 and 2 against 3 pass, but adding a code 4 member
        /// makes the OR 7 and the group fails.
        /// </summary>
        public CheckResult CheckRequirementsAndPower(List<QuestCandidate> candidates, int requirements, int power)
        {
            int binaryCheck = 0;
            double totalPower = 0;
            foreach (var qc in candidates)
            {
                binaryCheck |= qc.RequirementsCode;
                totalPower += qc.Power;
            }

            return new CheckResult()
            {
                BinaryCheck = new BitArray(new[] {binaryCheck}), Power = totalPower,
                Fulfilled = binaryCheck == requirements && totalPower >= power
            };
        }

        /// <summary>
        /// If the pool's combined code lacks a required bit, no group drawn from it can have that
        /// bit.
        /// </summary>
        private bool CheckRequirements(List<QuestCandidate> candidates, int requirements)
        {
            int binaryCheck = 0;
            foreach (var qc in candidates)
            {
                binaryCheck |= qc.RequirementsCode;
            }

            return binaryCheck == requirements;
        }

        private int SortByRequirementsAscendingExact(QuestCandidate x, QuestCandidate y)
        {
            if (x.Power == y.Power)
            {
                return 0;
            }

            return x.Power > y.Power ? 1 : -1;
        }

        /// <summary>
        /// Sorts by NumberOfRequirements, then Stars, then Power, all ascending. Code 0 maps to
        /// NumberOfRequirements 4, so candidates meeting no requirement sort after all others.
        /// </summary>
        private int SortByRequirementsAscending(QuestCandidate x, QuestCandidate y)
        {
            if (x.NumberOfRequirements == y.NumberOfRequirements)
            {
                return SortByStarsAscending(x, y);
            }

            return x.NumberOfRequirements > y.NumberOfRequirements ? 1 : -1;
        }

        private int SortByStarsAscending(QuestCandidate x, QuestCandidate y)
        {
            if (x.Stars == y.Stars)
            {
                return SortByPowerAscending(x, y);
            }

            return x.Stars > y.Stars ? 1 : -1;
        }

        private int SortByPowerAscending(QuestCandidate x, QuestCandidate y)
        {
            if (x.Power == y.Power)
            {
                return 0;
            }

            return x.Power > y.Power ? 1 : -1;
        }

        public static int SortByPowerDescending(QuestCandidate x, QuestCandidate y)
        {
            if (x.Power == y.Power)
            {
                return 0;
            }

            return x.Power < y.Power ? 1 : -1;
        }

        private double CalculatePower(List<QuestCandidate> resultList)
        {
            double power = 0;
            foreach (var qc in resultList)
            {
                power += qc.Power;
            }

            return power;
        }

    }
}
