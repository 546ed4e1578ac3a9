/*
 * Data shapes for the login response. The success payload carries the player id and tokens, and
 * InitialDataUrls holds URL groups in the list-of-lists form that InitialDataLoader.Init takes.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class LoginResponseData
    {
        public string PlayerId;
        public string AuthenticationToken;
        public string LoginToken;
        public string DeviceId;
        public string SupportUrl;
        public List<List<string>> InitialDataUrls;
    }

    [Serializable]
    public class LoginResponse : ResponseData
    {
        public LoginResponseData Data;
    }
}
