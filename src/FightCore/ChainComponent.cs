/*
 * Runs a chain hit that starts on a target and jumps between units of that target's team. It
 * raises UnitHit for each unit struck and Finished once at the end. Chain resets the per-chain
 * state and handles the first target. Jump then recurses once per remaining jump, each time
 * choosing the next unit from the last unit in the hit line. Which units are eligible depends on
 * whether a unit may be hit again and whether less-hit units are preferred; the final pick uses
 * the configured Targeting. Init must run before Chain.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class ChainComponent
    {
        private Fight _fight;
        
        private bool _canHitSameAgain;
        private bool _preferringNonHitTarget;
        private int _maxJumps;
        private int _jumpsLeft;
        private Targeting _jumpTargeting;
        private bool _ignoreFirst;

        /// <summary>
        /// Units in the order they were hit; the last entry is where the next jump starts.
        /// </summary>
        private readonly List<Unit> _hitLine = new List<Unit>();
        /// <summary>
        /// Hits per unit in the current chain; units not present count as zero.
        /// </summary>
        private readonly Dictionary<Unit, int> _hitCounts = new Dictionary<Unit, int>();
        /// <summary>
        /// Candidate pool. In the no-repeat mode it persists across jumps, so units drop out once
        /// they have been jumped from.
        /// </summary>
        private readonly List<Unit> _possibleJumpTargets = new List<Unit>();

        public event EventHandler<UnitHitEventArgs> UnitHit;

        public event EventHandler<EventArgs> Finished;

        public class UnitHitEventArgs : EventArgs
        {
            public Unit Unit;
        }

        public ChainComponent()
        {
        }

        public void Init(Fight fight, int maxJumps, bool canHitSameMain, bool preferringNonHitTarget, Targeting jumpTargeting, bool ignoreFirst)
        {
            _fight = fight;
            _maxJumps = maxJumps;
            _preferringNonHitTarget = preferringNonHitTarget;
            _canHitSameAgain = canHitSameMain;
            _jumpTargeting = jumpTargeting;
            _ignoreFirst = ignoreFirst;
        }
        
        public void Chain(Unit target)
        {
            _hitLine.Clear();
            _hitCounts.Clear();
            _possibleJumpTargets.Clear();
            
            FillPossibleJumpTargets(target);

            // With ignoreFirst the first target is only recorded as the starting point: it raises
            // no UnitHit and gets no hit count, yet it can still be a later target.
            if (!_ignoreFirst) {
                TargetHit(target);
            } else {
                _hitLine.Add(target);
            }
            
            _jumpsLeft = _maxJumps;
            
            if (_jumpsLeft > 0) {
                Jump();
            } else {
                FinishedJumping();
            }
        }

        private void TargetHit(Unit target)
        {
            _hitLine.Add(target);
            IncrementHitCount(target);
            
            UnitHit?.Invoke(this, new UnitHitEventArgs
            {
                Unit = target
            });
        }

        /// <summary>
        /// Recursion depth equals maxJumps. A jump that finds no target still uses up a jump and
        /// leaves the hit line unchanged, so the next attempt starts from the same unit.
        /// </summary>
        private void Jump()
        {
            _jumpsLeft--;

            Unit lastTarget = _hitLine[_hitLine.Count - 1];

            Unit nextTarget = GetNextJumpTarget(lastTarget);

            if (nextTarget != null) {
                TargetHit(nextTarget);
            }

            if (_jumpsLeft > 0) {
                Jump();
            } else {
                FinishedJumping();
            }
        }

        private Unit GetNextJumpTarget(Unit lastTarget)
        {
            if (_canHitSameAgain) {
                _possibleJumpTargets.Clear();
                FillPossibleJumpTargets(lastTarget);
                _possibleJumpTargets.Remove(lastTarget);

                if (_preferringNonHitTarget) {
                    // Starts at _maxJumps as a ceiling. Example: counts A 2, B 0, C 1 give a
                    // lowest of 0, so only B stays.
                    int lowestCounter = _maxJumps;
                    foreach (Unit unit in _possibleJumpTargets) {
                        if (lowestCounter > GetHitCount(unit)) {
                            lowestCounter = GetHitCount(unit);
                        }
                    }
                
                    for (int i = _possibleJumpTargets.Count - 1; i >= 0; i--) {
                        if (GetHitCount(_possibleJumpTargets[i]) > lowestCounter) {
                            _possibleJumpTargets.RemoveAt(i);
                        }
                    }
                }
            } else {
                // The pool was filled once in Chain. Removing each unit as it is jumped from means
                // no unit is hit twice until the pool runs out, after which it is refilled and
                // repeats begin. The unit being left is removed again after a refill, so the chain
                // does not jump back to it.
                _possibleJumpTargets.Remove(lastTarget);
                if (_possibleJumpTargets.Count == 0) {
                    FillPossibleJumpTargets(lastTarget);
                    _possibleJumpTargets.Remove(lastTarget);
                }
            }

            if (_possibleJumpTargets.Count == 0) {
                return null;
            }

            switch (_jumpTargeting) {
                case Targeting.Nearest:
                    return _fight.GetNearestUnit(lastTarget, _possibleJumpTargets, false);
                case Targeting.LowestHpPercentage:
                    return _fight.GetLowestHpPercentage(_possibleJumpTargets, false);
                case Targeting.HighestDps:
                    return _fight.GetHighestDps(_possibleJumpTargets, false);
                // None has no selection rule, so it throws like an unknown value.
                case Targeting.None:
                default:
                    throw new Exception("Unsupported use of _jumpTargeting Targeting: " + _jumpTargeting + " in ChainBasedOnStatSkill");
            }
        }

        private int GetHitCount(Unit unit)
        {
            if (_hitCounts.ContainsKey(unit)) {
                return _hitCounts[unit];
            }

            return 0;
        }

        private void IncrementHitCount(Unit unit)
        {
            if (!_hitCounts.ContainsKey(unit)) {
                _hitCounts.Add(unit,0);
            }

            _hitCounts[unit]++;
        }

        private void FillPossibleJumpTargets(Unit lastTarget)
        {
            _possibleJumpTargets.AddRange(_fight.GetMyTeam(lastTarget));
        }

        private void FinishedJumping()
        {
            Finished?.Invoke(this, EventArgs.Empty);
        }
    }
}
