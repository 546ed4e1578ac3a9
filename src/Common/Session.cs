/*
 * Keeps session fields in a SessionData object that is stored in the local store as session.json.
 * Until Init runs, every getter returns an empty string or zero and every setter is ignored. Init
 * gives the data a fresh uuid on each call and saves at once. Setters change only memory until
 * Save, and Reset swaps in defaults without writing them.
 */
using System;


namespace DalleMex.Common
{
    public class Session : ISession
    {
        private const string SESSION_JSON = "session.json";

        private readonly ILocalStore _localStore; 
        private SessionData _data;

        public Session(ILocalStore LocalStore)
        {
            _localStore = LocalStore;
        }
        
        public string deviceId {
            get { return _data != null ? _data.deviceId : string.Empty; }
            set { if (_data != null) { _data.deviceId = value;} }
        }

        public int playerId{
            get { return _data != null ? _data.playerId : 0; }
            set { if (_data != null) { _data.playerId = value;} }
        }

        public string loginToken {
            get { return _data != null ? _data.loginToken : string.Empty; }
            set { if (_data != null) { _data.loginToken = value;} }
        }

        public string googleToken
        {
            get { return _data != null ? _data.googleToken : string.Empty; }
            set { if (_data != null) { _data.googleToken = value; } }
        }

        public string authenticationToken
        {
            get { return _data != null ? _data.authenticationToken : string.Empty; }
            set { if (_data != null) { _data.authenticationToken = value; } }
        }
        
        public void Init()
        {
            // When LoadJson gives null, a new SessionData with empty strings and a zero playerId
            // is used instead.
            _data = _localStore.LoadJson<SessionData>(SESSION_JSON) ?? new SessionData();
            _data.uuid = Guid.NewGuid().ToString();
            Save();
        }

        public void Save()
        {
            _localStore.SaveJson(SESSION_JSON, _data);
        }
        
        public void Reset()
        {
            _data = new SessionData();
        }

    }

    /// <summary>
    /// Each string field starts empty, so a new session reads as empty strings rather than null.
    /// </summary>
    [Serializable]
    public class SessionData
    {
        public int playerId;
        public string deviceId = string.Empty;
        public string loginToken = string.Empty;
        public string googleToken = string.Empty;
        public string authenticationToken = string.Empty;
        public string uuid = string.Empty;
    }

}
