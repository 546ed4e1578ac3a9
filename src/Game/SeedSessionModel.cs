/*
 * Holds the SeedsSessionData that SeedModel reads and writes: Load replaces it with loaded data,
 * ExportData hands out the same object for saving, and Reset starts an empty one.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class SeedSessionModel : ISessionModel
    {
        private SeedsSessionData _sessionData;

        public SeedSessionModel()
        {
            _sessionData = new SeedsSessionData();
        }
        
        public void Load(ISessionData sessionData)
        {
            // A direct cast, so a non-null object of another type throws InvalidCastException.
            _sessionData = (SeedsSessionData) sessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Reset()
        {
            _sessionData = new SeedsSessionData();
        }

        /// <summary>
        /// Returns the live list, so a caller's additions and edits change the data that is
        /// exported.
        /// </summary>
        public List<SeedSessionData> GetSeeds()
        {
            return _sessionData.Seeds;
        }
    }
}
