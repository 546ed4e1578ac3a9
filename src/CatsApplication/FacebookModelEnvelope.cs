/*
 * Envelope for Facebook session data in the initial data, where Type reports the name "facebook"
 * and GetData hands the FacebookSessionData to whatever loads it into the models store.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
	public class FacebookModelEnvelope : InitialDataEnvelope, IInitialDataEnvelope
	{
		public FacebookSessionData data;

		public new static string Name => "facebook";
		public override string Type => Name;

		public ISessionData GetData()
		{
			return data;
		}
	}
}
