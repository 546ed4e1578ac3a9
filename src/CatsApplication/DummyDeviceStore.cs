/*
 * Implements IModelsDeviceStore with empty load and save methods, so nothing is read from or
 * written to the device.
 */
namespace DalleMex.CatsApplication
{
    public class DummyDeviceStore : IModelsDeviceStore
    {
        public void LoadFromLocalStore()
        {
        }

        public void SaveToLocalStore(string model)
        {
        }

        public void SaveToLocalStore()
        {
        }
    }
}
