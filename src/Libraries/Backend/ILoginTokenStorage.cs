/*
 * Holds one login token string that can be read, saved or expired.
 */
namespace DalleMex.Libraries.Backend
{
    public interface ILoginTokenStorage
    {
        void Init();

        string GetLoginToken();

        void SaveLoginToken(string loginToken);

        void ExpireLoginToken();
    }
}
