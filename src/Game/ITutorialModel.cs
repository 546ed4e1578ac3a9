/*
 * Enabled tutorial groups by string name, plus intro fight heroes, the hero to equip and the
 * squad.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface ITutorialModel
	{
		List<string> GetEnabledGroups();

		bool IsGroupEnabled(string groupName);

		List<IHeroDataReadOnly> IntroFightHeroes {
			get;
		}
		IHeroDataReadOnly IntroFightHeroToEquip {
			get;
		}
		Squad IntroSquad {
			get;
		}
	}
}
