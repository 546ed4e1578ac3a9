/*
 * Loader contract that is also ITickable, started with Load and polled through IsWorking.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Preloader{
	public interface ILoader : ITickable
	{
		void Load();

		bool IsWorking();
	}
}
