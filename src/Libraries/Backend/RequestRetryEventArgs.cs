/*
 * Reports which retry attempt a request has reached.
 */
using System;

namespace DalleMex.Libraries.Backend
{
	public class RequestRetryEventArgs : EventArgs
	{
		public int Attempt;
	}
}
