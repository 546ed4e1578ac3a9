/*
 * Loads every definition sheet from a single JSON file named on the command line, ignoring the
 * list it is given. Everything happens synchronously inside DownloadAll. Each top-level key
 * becomes a sheet whose text is re-wrapped and raised through OnDownloadedEvent, followed by the
 * all-done event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DalleMex.CatsApplication;

namespace DalleMex.Preloader
{
	public class FileDefinitionsLoader : IDefinitionDownloader
	{
		public event OnDefinitionDownloadedDelegate OnDownloadedEvent;
		public event OnAllDefinitionsDownloadedDelegate OnAllDownloadedEvent;
		public event OnDefinitionDownloadFailedDelegate OnDefinitionDownloadFailedEvent;

		public IEnumerator Run(string definitionToDownload)
		{
			throw new NotSupportedException();
		}

		public void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload)
		{
			var commandLineArgs = Environment.GetCommandLineArgs();
			// Index 2 is the third entry, because GetCommandLineArgs puts the program itself at
			// index 0.
			var definitions = System.IO.File.ReadAllText(commandLineArgs[2]);
			ParseDefinitionsFromString(definitions);
		}

		void ParseDefinitionsFromString(string data)
		{
			SimpleJSONParser.MaxParseLevel = 2;
			JSONNode parsed = SimpleJSONParser.Parse(data);

			var definitionDict = parsed.GetData();

			foreach (var pair in definitionDict)
			{
				// Rebuilds a one-key object per sheet, so key Items with value text V gives
				// {"Items":V}.
				string str = "{\"" + pair.Key + "\":" + (string) pair.Value + "}";
				if (OnDownloadedEvent != null)
				{
					OnDownloadedEvent.Invoke(pair.Key, str);
				}
			}

			if (OnAllDownloadedEvent != null)
			{
				OnAllDownloadedEvent();
			}
		}

		public void Tick()
		{

		}

		public void Dispose()
		{

		}
	}
}
