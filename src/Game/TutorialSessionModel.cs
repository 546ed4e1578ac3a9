/*
 * Holds the tutorial session data and creates it lazily on the first GetData call.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class TutorialSessionModel : ISessionModel
    {
        private TutorialSessionData _sessionData;

        public TutorialSessionModel()
        {
            
        }
        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as TutorialSessionData;
        }

        /// <summary>
        /// Returns null until GetData or a Load with TutorialSessionData has set the field. Load
        /// with another type resets the field to null, and GetData then creates a fresh empty
        /// instance.
        /// </summary>
        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public TutorialSessionData GetData()
        {
            if (_sessionData == null)
            {
                _sessionData = new TutorialSessionData();
            }
            return _sessionData;
        }
    }
}
