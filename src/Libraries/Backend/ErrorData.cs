using System;

namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// The error object of every server answer; Code 0 means none.
    /// </summary>
    [Serializable]
    public class ErrorData
    {
        public long Code;
        public string Message;
        public string ErrorMessage;
        public string Hash;
    }
}
