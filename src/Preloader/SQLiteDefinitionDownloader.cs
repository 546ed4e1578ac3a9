/*
 * Serves definitions from a local SQLite file instead of downloading text. Each Run, after one
 * yield, opens the definitions.sqlite database and raises OnDownloadedEvent with null data. The
 * receiver then reads rows through Query on the connection that Run opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalleMex.SQLite;
using DalleMex.CatsApplication;

namespace DalleMex.Preloader
{
	public class SQLiteDefinitionDownloader : IDefinitionDownloader, ISqlDefinitionDownloader
	{

		SQLiteDataService connection;

		public SQLiteDefinitionDownloader()
		{
		}

		public event OnDefinitionDownloadedDelegate OnDownloadedEvent;
		public event OnAllDefinitionsDownloadedDelegate OnAllDownloadedEvent;
		public event OnDefinitionDownloadFailedDelegate OnDefinitionDownloadFailedEvent;

		public IEnumerator Run(string definitionToDownload)
		{
			yield return null;
			SQLiteDBUpdater dbUpdater = new SQLiteDBUpdater("definitions.sqlite");
			connection = new SQLiteDataService("definitions.sqlite");
            OnDownloadedEvent.Invoke(definitionToDownload, null);
		}

		public List<T> Query<T>(string tableName) where T : Definition, IDefItem, new()
        {
        	// Table names are double-quoted with inner quotes doubled, so a"b becomes "a""b".
        	// Query needs a Run to have got past its yield, because connection is set there.
        	return connection.Query<T>("select * from \"" + tableName.Replace("\"", "\"\"") + "\"");
        }

		public void Dispose()
		{
			// connection stays null until some Run gets past its first yield.
			if (connection == null)
			{
				return;
			}
			connection.Dispose();
		}

		public void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload)
		{
			foreach (string sheet in definitionsToDownload)
			{
				coroutineStarter.StartCoroutine(Run(sheet));
			}
			if (definitionsToDownload.Length == 0)
			{
				if (OnAllDownloadedEvent != null)
				{
					OnAllDownloadedEvent.Invoke();
				}
				Log.Warning("No definitions to download...");
			}
		}

		public void Tick()
		{

		}
	}
}
