/*
 * Loads JSON as a typed T or as a raw string, saves objects as JSON, and saves strings as text.
 */
namespace DalleMex.Common
{
	public interface ILocalStore
	{
		T LoadJson<T>(string json);

		string LoadJson(string fileName);

		void SaveJson(string json, object data);

		void SaveTxt(string json, string data);
	}
}
