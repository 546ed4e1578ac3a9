/*
 * Generic query by table name returning a list of T, where T must be a Definition that implements
 * IDefItem and has a parameterless constructor.
 */
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
	public interface ISqlDefinitionDownloader
	{
		List<T> Query<T>(string tableName) where T : Definition, IDefItem, new();
	}
}
