/*
 * Draws one pending guild application row and lets the viewer accept or reject it. Both buttons
 * send a backend post command with the applicant's id and the current guild's id. Each response
 * removes the application from GuildApplicationsModel, and the list popup listens for that removal
 * event to redraw.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class GuildApplicationBehaviour : Behaviour
	{
		private GuildApplicationData _data;
		private GuildData _guild;

		public TextMeshProUGUI PlayerNameText;
		public TextMeshProUGUI PlayerLevelText;
		public PlayerIcon PlayerIcon;
		
		public struct ApplicationClickedEvent : IEvent
		{
			public GuildApplicationData ApplicationData;
		}
		
		public void SetData(GuildApplicationData data)
		{
			this._data				= data;

			PlayerNameText.text		= _data.Player.Name;
			PlayerLevelText.text	= _data.Player.Level.ToString();
			PlayerIcon.SetData(_data.Player.PlayerIcon, _data.Player.Level);
			// The guild is cached here because both commands need its Id, so SetData must run
			// before either button is used.
			_guild					= MultiplayerContext.MyGuildModel.GetMyGuild();
		}
		
		public void OnApplicationClicked()
		{
			MultiplayerContext.BackendRequestsModel.SendPostCommand<AcceptApplicationPostRequest>(new AcceptApplicationInput() {PlayerId = _data.Player.Id, GuildId = _guild.Id}, OnAcceptApplicationResponse);	
		}
		
		public void OnRejectClicked()
		{
			MultiplayerContext.BackendRequestsModel.SendPostCommand<RejectApplicationPostRequest>(new RejectApplicationInput() {PlayerId = _data.Player.Id, GuildId = _guild.Id}, OnRejectApplicationResponse);	
		}
		
		private void OnAcceptApplicationResponse(object sender, PostCommandRespondedEventArgs e)
		{
			// The application is removed by player id once the backend has responded.
			MultiplayerContext.GuildApplicationsModel.RemoveApplication(_data.Player.Id);
		}
		
		private void OnRejectApplicationResponse(object sender, PostCommandRespondedEventArgs e)
		{
			MultiplayerContext.GuildApplicationsModel.RemoveApplication(_data.Player.Id);
		}
	}
}
