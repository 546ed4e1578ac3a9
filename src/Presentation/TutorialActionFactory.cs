/*
 * Maps a definition's action name to a new instance of the matching TutorialAction subclass, one
 * instance per call. The match is an exact, case-sensitive string switch, so a name with different
 * casing or spacing falls through to the default branch. Unknown names are logged with the
 * definition id and yield null; the manager skips these, so that definition creates no step. The
 * returned object has no trigger or parameters until Init is called on it.
 */
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public static class TutorialActionFactory
    {
        /// <summary>
        /// The definition is used only for its action name and, in the error log, its id.
        /// </summary>
        public static TutorialAction CreateFromDefinition(TutorialDefData tutorialDefData)
        {
            // The keys are the names written in tutorial definitions and do not always equal the
            // class name. ShowTutorialArrow, FightSmallTalk, FightMoveCamera and TutorialDragDrop
            // map to classes named differently, so adding or renaming an action means making the
            // key here match the data.
            switch (tutorialDefData.action)
            {
                case "OpenLoop": return new OpenLoopTutorialAction();
                case "CloseLoop": return new CloseLoopTutorialAction();
                case "OpenPopup": return new OpenPopupTutorialAction();
                case "ClosePopup": return new ClosePopupTutorialAction();
                case "UnloadScene": return new UnloadSceneTutorialAction();
                case "ShowElement": return new ShowElementTutorialAction();
                case "HideElement": return new HideElementTutorialAction();
                case "HighlightElement": return new HighlightElementTutorialAction();
                case "ShowTutorialArrow": return new ShowArrowTutorialAction();
                case "HideTutorialArrow": return new HideArrowTutorialAction();
                case "LockButton": return new LockButtonTutorialAction();
                case "UnlockButton": return new UnlockButtonTutorialAction();
                case "FightPause": return new FightPauseTutorialAction();
                case "FightUnpause": return new FightUnpauseTutorialAction();
                case "FightEnd": return new FightEndTutorialAction();
                case "FightAddTime": return new FightAddTimeTutorialAction();
                case "FightSmallTalk": return new SmallTalkTutorialAction();
                case "FightUseSkill": return new FightUseSkillTutorialAction();
                case "FightMoveCamera": return new MoveCameraTutorialAction();
                case "FightScreenClick": return new FightScreenClickTutorialAction();
                case "CityLockAllBuildings": return new CityLockAllBuildingsTutorialAction();
                case "CityFocusBuilding": return new CityFocusBuildingTutorialAction();
                case "CityLockBuilding": return new CityLockBuildingTutorialAction();
                case "CityUnlockBuilding": return new CityUnlockBuildingTutorialAction();
                case "CityShow": return new CityShowTutorialAction();
                case "CityHide": return new CityHideTutorialAction();
                case "DisableGroup": return new DisableGroupTutorialAction();
                case "EnableGroup": return new EnableGroupTutorialAction();
                case "CustomTrigger": return new CustomTriggerTutorialAction();
                case "AddTriggerCount": return new AddTriggerCountTutorialAction();
                case "SetTriggerCount": return new SetTriggerCountTutorialAction();
                case "LockSquadSlots": return new LockSquadSlotsTutorialAction();
                case "UnlockSquadSlots": return new UnlockSquadSlotsTutorialAction();
                case "TutorialDragDrop" : return new DragDropTutorialAction();
                case "TutorialDragDropEnd": return new DragDropEndTutorialAction();
                case "HideCurrencyBuy": return new HideCurrencyBuyTutorialAction();
                case "ShowCurrencyBuy": return new ShowCurrencyBuyTutorialAction();
                case "ForceSummon": return new ForceSummonTutorialAction();
                case "TalkingCharacter": return new TalkingCharacterTutorialAction();
                case "CampaignSetStage": return new CampaignSetStageTutorialAction();
                case "CampaignSetSeed": return new CampaignSetSeedTutorialAction();
                case "CampaignSetRandomSeed": return new CampaignSetRandomSeedTutorialAction();
                case "EnableFreeGacha": return new EnableFreeGachaTutorialAction();
                case "DisableFreeGacha": return new DisableFreeGachaTutorialAction();
                // Returning null rather than throwing lets the remaining definitions still load.
                default: 
                    Log.Error("TutorialActionFactory failed to create TutorialAction with name: " + tutorialDefData.action + ", id: " + tutorialDefData.id);
                    return null;
            }
        }
    }
}
