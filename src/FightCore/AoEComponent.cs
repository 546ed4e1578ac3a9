/*
 * Finds the units standing in a rectangular area around a target, reports each one through
 * UnitHit, then raises Finished once. Execute takes the affected lines from the target's line and
 * the X window from the AoECenter setting. It then scans the target's own team, as returned by
 * Fight.GetMyTeam. Init must run first to set the line count, range and center. The Fight
 * reference is refreshed from the target on every Execute.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class AoEComponent
    {
        private int _numberOfLines;
        private double _range;
        private AoECenter _aoECenter;
        
        private Fight _fight;

        public event EventHandler<UnitHitEventArgs> UnitHit;

        public event EventHandler<EventArgs> Finished;

        public class UnitHitEventArgs : EventArgs
        {
            public Unit Unit;
        }

        /// <summary>
        /// Execute reads all three settings, so Init has to run before it; the unit is used only
        /// for its Fight.
        /// </summary>
        public void Init(Unit unit, int numberOfLines, double range, AoECenter aoECenter)
        {
            _fight = unit.Fight;

            _numberOfLines = numberOfLines;
            _range = range;
            _aoECenter = aoECenter;
        }

        public void Execute(Unit target)
        {
            _fight = target.Fight;

            List<int> lines = GetAffectedLines(target.Mover.Line, _numberOfLines);

            double from = 0;
            double to = 0;

            // The X window is half-open, [from, to). With target X 100 and range 50, BehindTarget
            // covers 100 up to but not including 150 and contains the target. BeforeTarget covers
            // 50 up to but not including 100, which leaves the target itself out.
            switch (_aoECenter)
            {
                case AoECenter.BehindTarget:
                    from = target.Mover.X;
                    to = target.Mover.X + _range;
                    break;
                case AoECenter.BeforeTarget:
                    from = target.Mover.X - _range;
                    to = target.Mover.X;
                    break;
                case AoECenter.OnTarget:
                    from = target.Mover.X - _range;
                    to = target.Mover.X + _range;
                    break;
                default:
                    throw new Exception("AoEDamageBasedOnStatSkill AoECenter: " + _aoECenter + " not implemented");
            }

            List<Unit> units = _fight.GetMyTeam(target);

            foreach (Unit unit in units){
                // A unit counts only when its line is in the list and its X lies inside the
                // window; Finished below fires even when nothing was hit.
                if (lines.Contains(unit.Mover.Line) && unit.Mover.X >= from && unit.Mover.X < to) {
                    HitUnit(unit);
                }
            }

            Finished?.Invoke(this, EventArgs.Empty);
        }

        private void HitUnit(Unit unit)
        {
            UnitHit?.Invoke(this, new UnitHitEventArgs
            {
                Unit = unit
            });
        }

        private List<int> GetAffectedLines(int myLine, int numberOfLines)
        {
            List<int> lines = new List<int>();

            if (numberOfLines == 0) {
                return lines;
            }
        
            if (numberOfLines >= 1) {
                AddLineIfValid(lines, myLine);
            }
            if (numberOfLines >= 2) {
                AddLineIfValid(lines, myLine + 1);
                AddLineIfValid(lines, myLine - 1);
            }
            if (numberOfLines >= 3) {
                AddLineIfValid(lines, myLine + 2);
                AddLineIfValid(lines, myLine - 2);
            }

            return lines;
        }

        /// <summary>
        /// Keeps only lines from 0 to Fight.Lines minus one.
        /// </summary>
        private void AddLineIfValid(List<int> list, int line)
        {
            if (line < 0 || line >= _fight.Lines) {
                return;
            }
        
            list.Add(line);
        }
    }
}
