/*
 * Reads and writes the Google token kept in the shared session and calls Save after each write.
 * Expiring the token stores an empty string rather than clearing the field.
 */
namespace DalleMex.CatsApplication
{
    public class GoogleTokenStorage
    {
        private readonly DalleMex.Common.ISession _session;

        public GoogleTokenStorage(DalleMex.Common.ISession session)
        {
            _session = session;
        }

        public string GetGoogleToken()
        {
            return _session.googleToken;
        }

        public void SaveGoogleToken(string token)
        {
            _session.googleToken = token;
            _session.Save();
        }

        public void ExpireGoogleToken()
        {
            SaveGoogleToken(string.Empty);
        }
    }
}
