/*
 * Icon ownership check by int id and a list of player icon sessions.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IPlayerIconsModel
	{
		bool HasIcon(int iconId);
		List<PlayerIconSessionData> GetPlayerIcons();
	}
}
