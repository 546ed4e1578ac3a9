/*
 * Exposes one parameterless, void Tick method for callers to invoke.
 */
namespace DalleMex.CatsApplication
{
	public interface ITickable
	{
		void Tick();
	}
}
