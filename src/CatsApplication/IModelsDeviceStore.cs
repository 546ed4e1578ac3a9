/*
 * Local-store contract: save with or without a model string argument, and load with none.
 */
namespace DalleMex.CatsApplication
{
	public interface IModelsDeviceStore
	{
		void SaveToLocalStore(string model);
		void SaveToLocalStore();
		void LoadFromLocalStore();
	}
}
