/*
 * Reads and saves one device id string, with a separate Init step.
 */
namespace DalleMex.Libraries.Backend
{
    public interface IDeviceIdStorage
    {
        void Init();

        string GetDeviceId();

        void SaveDeviceId(string deviceId);
    }
}
