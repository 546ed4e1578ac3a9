/*
 * Keeps the login token in a JSON file in persistent storage; Init loads it once and every save or
 * expiry rewrites the file. Init must run before the other methods, because they read the loaded
 * data.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class LoginTokenStorageData
    {
        public string LoginToken = string.Empty;
    }

    public class LoginTokenStorage : ILoginTokenStorage
    {
        private const string FILENAME = "LoginTokenStorage.json";

        private LoginTokenStorageData _data;
        private readonly IFileStorage _fileStorage;

        public LoginTokenStorage(IFileStorage fileStorage)
        {
            _fileStorage = fileStorage;
        }

        public void Init()
        {
            _data = _fileStorage.LoadJson<LoginTokenStorageData>(FILENAME);
            // Missing or unparsable data starts a fresh record with an empty token.
            if (_data == null)
            {
                _data = new LoginTokenStorageData();
            }
        }

        public string GetLoginToken()
        {
            // A null token and an empty token both come back as an empty string.
            if (!String.IsNullOrEmpty(_data.LoginToken))
            {
                return _data.LoginToken;
            }

            return string.Empty;
        }

        public void ExpireLoginToken()
        {
            // Expiring writes an empty token to the file, which GetLoginToken then reports as an
            // empty string.
            SaveLoginToken(string.Empty);
        }

        public void SaveLoginToken(string loginToken)
        {
            _data.LoginToken = loginToken;
            _fileStorage.SaveJson(FILENAME, _data);
        }
    }
}
