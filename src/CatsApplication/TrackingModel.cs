/*
 * Posts tracking payloads to the backend. It fills the event type into the dwh_events URL template
 * and sends the payload serialized as JSON.
 */
using System;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
	public class TrackingModel
	{
		private readonly ISession _session;
		private readonly IBackendFacade _backend;
		private readonly IJsonParser _jsonParser;

		public TrackingModel(ISession session, IBackendFacade backend, IJsonParser jsonParser)
		{
			_session = session;
			_backend = backend;
			_jsonParser = jsonParser;
		}

		public void TrackEvent(string eventType, TrackData trackData)
		{
			string url = _backend.GetUrl("dwh_events");
			// For example, the event type load_time replaces every :event_name: placeholder in the
			// template.
			url = url.Replace(":event_name:", eventType);
			RequestData requestData = new RequestData(url);
			requestData.RequestType = RequestType.POST;
			requestData.DataJson = _jsonParser.SerializeObject(trackData);
			// This method attaches no response handler to the request.
			_backend.SendPostRequest(requestData);
		}
		
		private void OnEventPostResponseHandler(object sender, RequestRespondedEventArgs e)
		{
		}
	}
}
