/*
 * Runs the scripted intro fight as the IntroFight core loop. At context-ready it prepares squad
 * selection properties that offer only the tutorial hero to equip. Opening shows the fight view, a
 * fixed background and a fade from black. Once the squad is confirmed, the intro definition is
 * turned into player and enemy teams, and the fight stage starts with a fixed seed.
 */
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class IntroBehaviour : LoopBehaviour<PopupProperties>
    {
        public SingleStageFightBehaviour FightBehaviour;

        private SquadSelectionBehaviour.ShowSquadSelectionProperties _squadSelectionProperties;

        public override void OnGameContextReady()
        {
			CoreLoop = CoreLoop.IntroFight;
            FightBehaviour.CoreLoop = CoreLoop.IntroFight;
            base.OnGameContextReady();


            // The signal carries the confirmed slots and a skip flag; OnIntroSquadFinalized is
            // attached with AddOnce, and the signal is handed to the selection popup through
            // SignalSquadChosen.
            var signalSquadChosen = new Signal<SquadSlotData[], bool>();
            signalSquadChosen.AddOnce(OnIntroSquadFinalized);

            _squadSelectionProperties =
                new SquadSelectionBehaviour.ShowSquadSelectionProperties()
                {
                    ReportChangeOnClose = false,
                    ShowSkipToggle = false,
                    ShowWarningText = false,
                    AvailableHeroes =
                        new System.Collections.Generic.List<IHeroDataReadOnly>(1)
                        {GameContext.TutorialModelReadOnly.IntroFightHeroToEquip},
                    SignalClosed = null,
                    HideSlotLocks = true,
                    SignalSquadChosen = signalSquadChosen,
                    Squad = GameContext.TutorialModelReadOnly.IntroSquad
                };
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
			base.OnActivateStarted(properties);

			ShowNoCurrencies();

			FightBehaviour.ActivateView();

			EventAggregator.Trigger(new ShowFightBackgroundRequestedEvent()
            {
                CoreLoop = CoreLoop,
				BackgroundId = "BgApocalypse"
            });

            // FromInstantBlack starts the screen fully black, and the fade then runs with no delay
            // over a Duration of 1.
            EventAggregator.Trigger(new BlackFade.BlackFadeRequestedEvent()
            {
                CoreLoop = CoreLoop,
                Delay = 0,
                Duration = 1,
                Fade = 0,
                FromInstantBlack = true
            });
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();

            FightBehaviour.DeactivateView();
        }

        public void OnSquadClicked()
        {
            PresentationContext.PopupModel.OpenPopup(Popup.SquadSelection, _squadSelectionProperties);
        }

        private void OnIntroSquadFinalized(SquadSlotData[] squadSlotDatas, bool isSkip)
        {
            // Only the first intro fight definition is used.
            IntroFightDefData introFightDefData = DefinitionsModel.IntroFightDefModel.GetDefinitions()[0];

            string[] backgrounds = ParseUtils.GetArrayFromCommaString(introFightDefData.backgrounds);

            // player_heroes and weapons are parallel comma lists, so a hero's weapon sits at the
            // same index as that hero's id. For example, with player_heroes "h1,h2" and weapons
            // "w1,w2", a slot holding h2 gets IndexOf 1 and therefore weapon w2.
            string[] playerHeroIds = ParseUtils.GetArrayFromCommaString(introFightDefData.player_heroes);
            string[] weaponIds = ParseUtils.GetArrayFromCommaString(introFightDefData.weapons);
            var filledHeroIds = new System.Collections.Generic.List<string>(playerHeroIds.Length);
            var filledWeaponIds = new System.Collections.Generic.List<string>(weaponIds.Length);

            // Each slot adds one entry, and empty slots add a null pair, so slot positions carry
            // over into the team.
            foreach (var slotData in squadSlotDatas)
            {
                IHeroDataReadOnly hero = GameContext.TutorialModelReadOnly.IntroSquad.GetHeroByInstanceId(slotData.HeroInstId);
				// When IntroSquad does not know the slot's hero but the instance id matches the
				// offered tutorial hero, that hero is used.
				if (hero == null && slotData.HeroInstId == GameContext.TutorialModelReadOnly.IntroFightHeroToEquip.InstId)
				{
					hero = GameContext.TutorialModelReadOnly.IntroFightHeroToEquip;
				}
                string heroId = null;
                if (hero == null)
                {
                    filledHeroIds.Add(null);
                    filledWeaponIds.Add(null);
                    continue;
                }

                heroId = hero.GetDefinition().id;
                filledHeroIds.Add(heroId);
                // If a hero id is missing from player_heroes, IndexOf returns -1 and the array
                // index throws.
                filledWeaponIds.Add(weaponIds[System.Array.IndexOf(playerHeroIds, heroId)]);
            }

            FightTeam playerFightTeam = FightUtils.GetFightTeam(filledHeroIds.ToArray(), introFightDefData.player_heroes_level, 0, introFightDefData.player_heroes_stars, filledWeaponIds.ToArray(), introFightDefData.weapons_level);
            FightTeam enemyFightTeam = FightUtils.GetIntroEnemies();

			// A fixed seed of 0 is set with random seeding turned off before the stage starts.
			FightBehaviour.FightViewDataProvider.FightSeed = 0;
			FightBehaviour.FightViewDataProvider.FightSeedIsRandom = false;
            FightBehaviour.StartStage(introFightDefData.id, backgrounds, playerFightTeam, enemyFightTeam, introFightDefData.fights_offsets_id);

        }
    }
}
