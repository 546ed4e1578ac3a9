/*
 * Routes error-level logging into a restart prompt. The constructor sets the level to ERROR and
 * adds the instance as a writer on the global logger. After that, Error, Exception and Assert
 * messages, and Error calls, open an info popup whose title carries the message uuid, while Debug
 * and Warning calls do nothing.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Logging;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class ErrorPopupModel : PixelModel<PresentationContext>, IWriter, System.IDisposable
	{
		public ErrorPopupModel ()
		{
			LogLevel = LogLevel.ERROR;
			Log.Logger.AddWriter (this);
			Context.ModelsContainer.AddDisposable (this);
		}

		public void OnLogMessage (string description, string stackTrace, LogType type, string uuid)
		{
			switch (type)
			{
				case LogType.Error:
				case LogType.Exception:
				case LogType.Assert:
					ShowClientError (description, uuid);
					break;
			}
		}
		
		public LogLevel LogLevel { get; set; }
		
		public void Debug<S> (S message, string uuid)
		{
		}

		public void Warning<S> (S message, string uuid)
		{
		}

		public void Error<S> (S message, string uuid)
		{
			ShowClientError(message.ToString(), uuid);
		}

		public void Dispose ()
		{
		}
		
		public void ShowClientError(string message, string uuid)
		{
			// The message argument is not displayed; this popup always shows the fixed restart
			// text and asks for a restart when closed.
			Context.PopupModel.OpenPopup(Popup.InfoPopup, new InfoPopupBehaviour.OpenProperties
			{
				Title = string.Format("Error [{0}]", uuid),
				Message = "An error occurred. Please restart the app. Meow :(",
				RestartAppOnClose = true
			});
		}

		public void ShowServerError(long code, string message, string uuid)
		{
			// Only code 3 keeps the caller's message; any other code replaces it with the generic
			// restart text.
			if (code != 3)
				message = "An error occurred. Please restart the app. Meow :(";
			
			Context.PopupModel.OpenPopup(Popup.InfoPopup, new InfoPopupBehaviour.OpenProperties
			{
				Title = string.Format("Error [{0}]", uuid),
				Message = message,
				RestartAppOnClose = true
			});
		}
	}
}
