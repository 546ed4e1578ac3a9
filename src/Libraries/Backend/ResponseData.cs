/*
 * Common response envelope holding a success flag, the server time and the error data.
 */
using System;

namespace DalleMex.Libraries.Backend
{
	[Serializable]
	public class ResponseData
	{
		public bool Success;
		public DateTime Time;
		public ErrorData Error;
	}
}
