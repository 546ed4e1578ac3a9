namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// How a login identifies the player; sent by name.
    /// </summary>
    public enum LoginType
    {
        guest,
        login_token,
        New,
        GoogleCode
    }
}
