/*
 * Exposes an ISessionData through GetData and a read-only string Type.
 */
namespace DalleMex.CatsApplication
{
	public interface IInitialDataEnvelope
	{
		ISessionData GetData();
		string Type {
			get;
		}
	}
}
