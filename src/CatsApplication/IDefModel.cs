/*
 * Contract for loading definitions from JSON text or an ISqlDefinitionDownloader, parsing them,
 * and listing asset ids to preload.
 */
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
	public interface IDefModel
	{
		void LoadFromJson(string data);
		void LoadFromSqlite(ISqlDefinitionDownloader sqliteDownloader);
		void Parse();
		List<string> GetAssetsToPreload();
		string ModelName { set; }
	}
}
