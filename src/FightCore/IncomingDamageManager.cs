/*
 * Keeps a running total of damage announced against a unit but not yet landed, with one pending
 * amount per source. AddDamage replaces a source's earlier pending amount instead of stacking it,
 * OnDamageDealt takes a source's amount back out when its hit lands, and Update empties everything
 * once 1500 ms pass without a new AddDamage. UnitStatus.IsMarkedAsKilled compares this total with
 * the unit's hp.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class IncomingDamageManager
    {
        private const double AutoClearTimeMiliseconds = 1500;

        public double IncomingDamage { get; private set; }

        private readonly Dictionary<Unit, double> _damages = new Dictionary<Unit, double>(7);
        private double _timeLeft = 0;


        public void AddDamage(Unit source, double finalDamage)
        {
            // Example: source A adds 30, then 50 before landing; the 30 is subtracted first, so
            // the total is 50, not 80.
            if (_damages.ContainsKey(source))
            {
                OnDamageDealt(source);
            }
            
            IncomingDamage += finalDamage;
            _damages[source] = finalDamage;
            _timeLeft = AutoClearTimeMiliseconds;
        }
        
        
        public void OnDamageDealt(Unit source)
        {
            if (!_damages.ContainsKey(source))
            {
                return;
            }

            double damageFromReference = _damages[source];
            _damages.Remove(source);
            IncomingDamage -= damageFromReference;
        }
        

        public void Update(double deltaTime)
        {
            _timeLeft -= deltaTime;
            if (_timeLeft <= 0)
            {
                IncomingDamage = 0;
                _damages.Clear();
            }
        }
    }
}
