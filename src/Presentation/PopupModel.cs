/*
 * Tracks popups in two structures: a registry from popup id to view, and the currently active
 * popups in activation order, which PopupBehaviour updates as views finish opening and closing.
 * Opening goes through OpenScene with the scene named after the popup and then raises the typed
 * open request event. Closing raises a close request event that the matching view handles.
 */
using System.Collections.Generic;
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Equality by value, hash by the enum's underlying int.
  /// </summary>
  public struct PopupComparer : IEqualityComparer<Popup>
  {
    public bool Equals(Popup x, Popup y)
    {
      return x == y;
    }

    public int GetHashCode(Popup obj)
    {
      return (int) obj;
    }
  }

  public class PopupModel : SceneModel
  {
    /// <summary>
    /// Maps each popup id to its view; a popup whose scene is loaded again after an unload
    /// replaces the view that went with the unloaded scene.
    /// </summary>
    private readonly Dictionary<Popup, IPopupBehaviour> _popups;
    /// <summary>
    /// Holds each active popup once, in the order they became active; None is never added.
    /// </summary>
    private readonly List<Popup> _activePopups;

    public readonly List<Popup> AutoLoadPopups;

    public PopupModel()
    {
      _activePopups = new List<Popup>();
      _popups = new Dictionary<Popup, IPopupBehaviour>(new PopupComparer());
      AutoLoadPopups = new List<Popup>();
    }

    public bool IsSomePopupActive()
    {
      return _activePopups.Count > 0;
    }

    public void SetPopupActive(Popup popup, bool active)
    {
      if (popup == Popup.None)
      {
        return;
      }

      if (active && !_activePopups.Contains(popup))
      {
        _activePopups.Add(popup);
      }

      if (!active && _activePopups.Contains(popup))
      {
        _activePopups.Remove(popup);
      }
    }

    public void CloseAllPopups()
    {
      // Copied in reverse, most recently activated first. A close that completes at once removes
      // the popup from _activePopups, which would break iteration over the live list.
      List<Popup> popupsToClose = new List<Popup>();

      for (int i = _activePopups.Count - 1; i >= 0; i--)
      {
        var popup = _activePopups[i];
        popupsToClose.Add(popup);
      }

      foreach (var popup in popupsToClose)
      {
        ClosePopup(popup);
      }
    }

    public void OpenPopup<T>(Popup popup, T properties = null) where T : PopupProperties
    {
      // Always goes through OpenScene, even when the popup is already registered; the open request
      // is raised from the callback.
      OpenScene(popup.ToString(), () => OpenPopupWhenSceneLoaded(popup, properties));
    }

    public void ClosePopup(Popup popupId)
    {
      Context.EventAggregator.Trigger(new OnPopupCloseRequestedEvent()
      {
        PopupId = popupId
      });
    }

    public void OpenPopupWithUnknownProperties(Popup popup, UnknownPopupProperties properties)
    {
      // A registered view is called directly, and the scene is loaded only otherwise. The internal
      // call needs the view to be registered by the time the callback runs.
      if (_popups.ContainsKey(popup))
      {
        OpenPopupWithUnknownPropertiesInternal(popup, properties);
      }
      else
      {
        OpenScene(popup.ToString(), () => { OpenPopupWithUnknownPropertiesInternal(popup, properties); });
      }
    }

    private void OpenPopupWithUnknownPropertiesInternal(Popup popup, UnknownPopupProperties properties)
    {
      _popups[popup].OpenWithUnknownProperties(properties);
    }

    private void OpenPopupWhenSceneLoaded<T>(Popup popupId, T properties = null) where T : PopupProperties
    {
      Context.EventAggregator.Trigger(new PopupBehaviour<T>.OnPopupOpenRequestedEvent()
      {
        PopupId = popupId,
        Properties = properties
      });
    }

    public bool IsPopupActive(string popupId)
    {
      foreach (var popup in _activePopups)
      {
        // Matches by enum name, e.g. "PlayerProfile" for Popup.PlayerProfile.
        if (popup.ToString() == popupId)
        {
          return true;
        }
      }

      return false;
    }

    public bool IsPopupActive(Popup popup)
    {
      return _activePopups.Contains(popup);
    }

    public void RegisterPopup(Popup popupId, IPopupBehaviour popupBehaviour)
    {
      _popups[popupId] = popupBehaviour;
    }
  }
}
