/*
 * Carries a request's response body, numeric response code and error text to its handler.
 */
using System;

namespace DalleMex.Libraries.Backend
{
	public class RequestRespondedEventArgs : EventArgs
	{
		public string ResponseData;
		public long ResponseCode;
		public string Error;
	}
}
