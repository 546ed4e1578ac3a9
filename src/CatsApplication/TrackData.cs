/*
 * Empty serializable base for every tracking payload passed to TrackingModel.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public abstract class TrackData
	{ }
}
