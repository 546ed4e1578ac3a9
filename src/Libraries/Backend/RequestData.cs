/*
 * Describes one outgoing request: its URL, headers, form fields, JSON body and request type.
 * Adding a header or form field under an existing name replaces the old value, so the last write
 * wins. AddAuthorizeHeaders sets the token and player id headers the same way.
 */
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
	public class RequestData
	{
		public readonly Dictionary<string, string> Headers;
		public string DataJson;
		public RequestType RequestType;
		public readonly Dictionary<string, string> FormData;

		public RequestData(string url)
		{
			Headers = new Dictionary<string, string>();
			FormData = new Dictionary<string, string>();
			Url = url;
		}

		public string Url { get; }

		public void AddHeader(string name, string value)
		{
			if (Headers.ContainsKey(name))
			{
				Headers[name] = value;
			}
			else
			{
				Headers.Add(name, value);
			}
		}

		public void AddFormData(string name, string value)
		{
			if (FormData.ContainsKey(name))
			{
				FormData[name] = value;
			}
			else
			{
				FormData.Add(name, value);
			}
		}

		public void AddAuthorizeHeaders(string token, string pid)
		{
			AddHeader("X-AUTH-TOKEN", token);
			AddHeader("X-AUTH-PID", pid);
		}
	}
}
