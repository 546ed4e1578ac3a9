/*
 * Lets loops be opened by name and announces each opening once its scene has loaded. A request
 * event or a direct call to OpenLoop(string) is matched against CoreLoops by enum name. OpenScene
 * is given a callback that raises OnLocationOpenAfterSceneLoadedEvent. CloseActiveLoop asks for
 * ActivatedLoop to be closed. The constructor registers the request handler and Dispose removes
 * it.
 */
using DalleMex.Presentation;
using System.Collections.Generic;
using DalleMex.Common;
using UnityEngine.Scripting;

/// <summary>
/// Two CoreLoop values are equal exactly when their enum values match, and each is hashed by its
/// underlying integer, so equal loops always share a hash.
/// </summary>
public struct CoreLoopComparer : IEqualityComparer<CoreLoop>
{
	public bool Equals(CoreLoop x, CoreLoop y)
	{
		return x == y;
	}

	public int GetHashCode(CoreLoop obj)
	{
		return (int)obj;
	}
}

public class CoreLoopModel : SceneModel
{
	public struct OnLocationOpenRequestedEvent : IEvent
	{
		public CoreLoop                      CoreLoop;
		public DalleMex.Presentation.UnknownPopupProperties Properties;
	}

	public          CoreLoop ActivatedLoop;
	private readonly EventAggregator _eventAggregator;

	/// <summary>
	/// False while the city zooms out and true once it is zoomed out; the city starts zoomed out.
	/// </summary>
	public bool ZoomingOut = true;

	/// <summary>
	/// Only loops in this list can be opened or checked by name; any other CoreLoop makes
	/// OpenLoop(string) and IsLoopActive return false.
	/// </summary>
	public readonly List<CoreLoop> CoreLoops = new List<CoreLoop>
	{
		CoreLoop.Campaign,
		CoreLoop.IntroFight,
		CoreLoop.Heroes,
		CoreLoop.Storage,
		CoreLoop.Summon,
		CoreLoop.Altar,
		CoreLoop.Market,
		CoreLoop.Blacksmith,
		CoreLoop.ResetCampaign,
		CoreLoop.Dungeon,
		CoreLoop.Tower,
		CoreLoop.Guild,
		CoreLoop.FakeResetCampaign,
	};

	public readonly List<CoreLoop> AutoLoadCoreLoop = new List<CoreLoop>
	{
		CoreLoop.Campaign,
	};

	public CoreLoopModel(EventAggregator eventAggregator)
	{
		_eventAggregator = eventAggregator;
		_eventAggregator.Register<OnLocationOpenRequestedEvent>(OnLocationOpenRequested);
	}

	public override void Dispose()
	{
		base.Dispose();
		_eventAggregator.Unregister<OnLocationOpenRequestedEvent>(OnLocationOpenRequested);
	}

	public void CloseActiveLoop()
	{
		_eventAggregator.Trigger(new DalleMex.Presentation.OnLoopCloseRequestedEvent
		{
			CoreLoop = ActivatedLoop,
		});
	}

	private void OnLocationOpenRequested(OnLocationOpenRequestedEvent evt)
	{
		// Goes through the string overload, so a loop absent from CoreLoops is dropped and the
		// false result is discarded.
		OpenLoop(evt.CoreLoop.ToString(), evt.Properties);
	}

	/// <summary>
	/// Matching is a case-sensitive compare against each entry's enum name: "Market" opens
	/// CoreLoop.Market and returns true, while "market" returns false. True only means a match was
	/// found, not that the scene loaded.
	/// </summary>
	public bool OpenLoop(string loopId, DalleMex.Presentation.UnknownPopupProperties properties = null)
	{
		foreach(var coreLoop in CoreLoops)
		{
			if(coreLoop.ToString() == loopId)
			{
				OpenLoop(coreLoop, properties);
				return true;
			}
		}
		return false;
	}

	private void OpenLoop<T>(CoreLoop coreLoop, T properties = null) where T : DalleMex.Presentation.UnknownPopupProperties
	{
		// The scene name is the enum name, and the open event waits for the callback, so listeners
		// hear of the loop only when OpenScene invokes it.
		OpenScene(coreLoop.ToString(), () =>
		{
			OpenLoopWhenSceneLoaded(coreLoop, properties);
		});
	}

	private void OpenLoopWhenSceneLoaded<T>(CoreLoop coreLoop, T properties) where T : DalleMex.Presentation.UnknownPopupProperties
	{
		_eventAggregator.Trigger(new DalleMex.Presentation.CityBehaviour.OnLocationOpenAfterSceneLoadedEvent
		{
			CoreLoop = coreLoop,
			Properties = properties,
		});
	}

	public bool IsSomeLoopActive()
	{
		// Nothing in this class assigns ActivatedLoop, so this relies on whoever sets it to reset
		// it to None.
		return ActivatedLoop != CoreLoop.None;
	}

	public bool IsLoopActive(string loopId)
	{
		foreach(var coreLoop in CoreLoops)
		{
			if(coreLoop.ToString() == loopId)
			{
				// Returns on the first name match; unknown names fall through to false.
				return ActivatedLoop == coreLoop;
			}
		}
		return false;
	}

}
