/*
 * Shows one guild member as a row in the members list. SetData fills the name and a formatted
 * number from the member's player. Clicking the row checks whether that player is a friend and
 * opens the player detail popup, marked as a guild member.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour that is responsible for an guild member element within a scroll view.
  /// </summary>
  public class GuildMemberRowBehaviour : Behaviour
  {
    public TextMeshProUGUI PowerText;
    public TextMeshProUGUI PlayerNameText;
    
    private GuildMemberData _data;

    public void SetData(GuildMemberData data)
    {
      _data = data;
      PlayerNameText.text = _data.Player.Name;
      PowerText.text = Utils.NumberFormatter.ToFormattedString(_data.Player.Level);
    }

    public void OnClicked()
    {
      var friend = MultiplayerContext.Friends.GetFriendById(_data.Player.Id);
      // GetFriendById returning null is read as "not a friend".
      var isFriend = friend != null;
      
      Context.PopupModel.OpenPopup(Popup.PlayerDetail,
        new PlayerDetailBehaviour.OpenProperties()
        {
          IsFriend = isFriend,
          IsGuildMember = true,
          Player = _data.Player,
        }
      );
    }
  }
}
