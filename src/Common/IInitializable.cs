/*
 * One parameterless void Init method, with no arguments or result.
 */
namespace DalleMex.Common
{
	public interface IInitializable
	{
		void Init();
	}
}
