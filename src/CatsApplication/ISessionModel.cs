/*
 * Implementers take state in through Load(ISessionData) and hand it back through ExportData.
 */
namespace DalleMex.CatsApplication
{
	public interface ISessionModel
	{
		void Load(ISessionData sessionData);
		ISessionData ExportData();
	}
}
