/*
 * Keeps the login token in the shared session. Reads return the session field, and every save
 * writes the field and then calls Save on the session. Expiry saves an empty string, and Init does
 * nothing.
 */
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class LoginTokenStorage : ILoginTokenStorage
    {
        private readonly ISession _session;

        public LoginTokenStorage(ISession session)
        {
            _session = session;
        }

        public void Init()
        {

        }

        public string GetLoginToken()
        {
            return _session.loginToken;
        }
   
        public void ExpireLoginToken()
        {
            SaveLoginToken(string.Empty);
        }

        public void SaveLoginToken(string loginToken)
        {
            _session.loginToken = loginToken;
            _session.Save();
        }
    }
}
