/*
 * Request.Start performs two blocking HTTP GETs with a desktop browser User-Agent, one through
 * HttpWebRequest and one through WebClient, and writes each response body to the Unity log.
 * WebDownload is a WebClient that applies its Timeout value to every request it creates.
 */
using System;
using System.Net;
using UnityEngine;

public class Request
{
	public void Start()
	{
		var url = "http://www.microsoft.com";
		var myRequest = (HttpWebRequest) WebRequest.Create(url);
		myRequest.Method = "GET";
		myRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/58.0.3029.110 Safari/537.36";
		var myResponse = (HttpWebResponse) myRequest.GetResponse();
		var src = string.Empty;

		using (var responseStream = myResponse.GetResponseStream())
		{
			using (var readStream = new System.IO.StreamReader(responseStream))
			{
				src = readStream.ReadToEnd();
			}
		}

		Debug.Log(src);

		var client = new WebClient();
		client.Headers.Add("user-agent",
			"Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/58.0.3029.110 Safari/537.36");
		var result = client.DownloadString("https://api.github.com/repos/restsharp/restsharp/releases");
		Debug.Log(result);
	}


	private async void TestMethod()
	{
		try
		{
		}
		catch (Exception e)
		{
		}
	}
}

public class WebDownload : WebClient
{
	/// <summary>
	/// The default timeout is 60000 milliseconds, one minute.
	/// </summary>
	public WebDownload() : this(60000)
	{
	}

	public WebDownload(int timeout)
	{
		Timeout = timeout;
	}

	public int Timeout { get; }

	/// <summary>
	/// Sets the timeout on each WebRequest the client creates; a null result from the base call is
	/// returned unchanged.
	/// </summary>
	protected override WebRequest GetWebRequest(Uri address)
	{
		var request = base.GetWebRequest(address);
		if (request != null)
		{
			request.Timeout = Timeout;
		}

		return request;
	}
}
