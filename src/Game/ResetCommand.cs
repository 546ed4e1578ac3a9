/*
 * Command that wipes the player's progress. It resets and saves the session, resets each game
 * model in turn, sets Unity's time scale back to 1 and returns an empty output.
 */
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Game
{
	public struct ResetCommandInputData : ICommandInputData
	{
		public string GetCommandName()
		{
			return "player:reset";
		}
	}

	public class ResetCommandOutupData : CommandOutputData
	{
	}


	public class ResetCommand : GameCommand
	{
		public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
		{
			// inside reset command each model should be reset, unless there are model dependecies
			gameContext.Session.Reset();
            // The session is saved right after its reset, before any model is reset.
            gameContext.Session.Save();
            gameContext.WeaponModel.Reset();
		    gameContext.HeroModel.Reset();
		    gameContext.ItemModel.Reset();
		    gameContext.CampaignModel.Reset();
		    gameContext.ShardModel.Reset();
            gameContext.CurrencyModel.Reset();
            gameContext.NotificationModel.Reset();
            gameContext.PlayerModel.Reset();
            gameContext.AppMailsModel.Reset();
            gameContext.ConversationsModel.Reset();
            // Restores normal game speed, so a scaled or paused Time.timeScale does not survive
            // the reset.
            Time.timeScale = 1f;

            return new ResetCommandOutupData();
        }
    }
}
