namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// What the game gives to log a player in.
    /// </summary>
    public class LoginInputData
    {
        public LoginType LoginType;
        public string Identity;
        public StoreType Store;
        public string Version;
        public string ClientIdentifier;
        public string Credentials;
        public string Language;
    }
}
