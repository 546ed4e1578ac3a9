/*
 * Popup that shows one guild quest's requirements and reward and, for a quest that has not
 * started, lets the player assemble a squad and start it. Opening the popup reads the quest
 * definition, shows only the requirements it defines, clears the hero slots and shows as many
 * slots as the quest has. Hero icon clicks and Autofill move heroes between these slots and the
 * separate QuestHeroListBehaviour list, which is kept in step through add and remove events. Each
 * change reruns RefreshFulified to update the requirement checkmarks. Start sends the squad to the
 * backend and, on response, records the start in GuildQuestsModel and closes the popup; Tick keeps
 * the time text current while the popup is open.
 */
using DG.Tweening;
using ECM.Misc;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Multiplayer;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using ElementType = DalleMex.Game.ElementType;
using ProfessionType = DalleMex.Game.ProfessionType;
using Utils;

namespace DalleMex.Presentation
{
    public class GuildQuestDetailBehaviour : PopupBehaviour<GuildQuestDetailBehaviour.OpenProperties>, ITickable
    {
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI DifficultyText;
        public TextMeshProUGUI TimeText;
        public TextMeshProUGUI RequairementsText;
        public TextMeshProUGUI RewardsText;
        public TextMeshProUGUI PowerText;
        public TextMeshProUGUI CurrentPowerText;
        public TextButtonElement AutofillButton;
        public TextButtonElement StartButton;
        public CurrencyIcon Reward1Icon;
        public CurrencyIcon Reward2Icon;

        public GameObject HeroList;

        public Image PowerIcon;
        public Image ElementIcon;
        public Image ProfessionIcon;
        public Image StarsIcon;
        public TextMeshProUGUI StarsAmount;
        public List<HeroIcon> HeroIcons;

        public Image PowerCheck;
        public Image ElementCheck;
        public Image ProfessionCheck;
        public Image StarsCheck;

        GuildQuestData _guildQuest;
        GuildQuestData _data;
        GuildQuestDefData _definition;

        /// <summary>
        /// Created once in OnGameContextReady and used both to check requirements and to pick
        /// autofill candidates.
        /// </summary>
        QuestSlotsFiller _questSlotsFiller;

        /// <summary>
        /// Filled by OnStartClicked and kept so OnStartQuestResponse can pass the same list to
        /// GuildQuestsModel.StartQuest.
        /// </summary>
        List<QuestSquadSlot> _squad;

        public class OpenProperties : PopupProperties
        {
            public GuildQuestData QuestData;
        }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.GuildQuestDetail;
            _questSlotsFiller = new QuestSlotsFiller();
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            // Registered here and removed in OnDeactivateStarted, so Tick runs only while the
            // popup is open.
            Context.AddTickableBehaviour(this);
            _data = properties.QuestData;
            // The squad editing controls appear only for a quest that has not started yet.
            AutofillButton.gameObject.SetActive(_data.StartedAt == null);
            StartButton.gameObject.SetActive(_data.StartedAt == null);
            HeroList.gameObject.SetActive(_data.StartedAt == null);
            
            _definition = Context.GameContext.DefinitionsModel.GuildQuestsDefModel.GetDefinition(_data.QuestId);
            DifficultyText.text = _definition.difficulty;
            TimeText.text = TimeUtils.FormatExpiresTime(_definition.time_to_complete);
            NameText.text = _definition.name;

            if(_definition.power > 0)
            {
                // The leading slash makes CurrentPowerText and this text read together as current
                // power over required power.
                PowerText.text = "/"+NumberFormatter.ToFormattedString(_definition.power);
                PowerText.gameObject.SetActive(true);
                PowerIcon.gameObject.SetActive(true);
                CurrentPowerText.gameObject.SetActive(true);
            }
            else
            {
                PowerText.gameObject.SetActive(false);
                PowerIcon.gameObject.SetActive(false);
                CurrentPowerText.gameObject.SetActive(false);
            }
            


            int rewardDefId = Context.GameContext.RewardsModelReadOnly.GetRewardDefId(_definition.reward_type.ToEnum<RewardType>(), _definition.reward_id);
            var reward1 = new Reward
            {
                Amount = _definition.reward_amount,
                Type = _definition.reward_type,
                TypeId = rewardDefId
            };
            string icon1 = Context.GameContext.RewardsModelReadOnly.GetRewardIcon(reward1);
            Reward1Icon.SetSprite(icon1);

            if (!String.IsNullOrEmpty(_definition.element))
            {
                ElementIcon.sprite = AssetModel.GetSprite(HeroDefModel.GetElementIconId(_definition.element.ToEnum<ElementType>(), ElementIconType.Full));
                ElementIcon.gameObject.SetActive(true);
            }
            else
            {
                ElementIcon.gameObject.SetActive(false);
            }

            if (!String.IsNullOrEmpty(_definition.profession))
            {
                ProfessionIcon.sprite = AssetModel.GetSprite(HeroDefModel.GetProfessionIconId(_definition.profession.ToEnum<ProfessionType>()));
                ProfessionIcon.gameObject.SetActive(true);
            }
            else
            {
                ProfessionIcon.gameObject.SetActive(false);
            }

            if (_definition.stars > 0)
            {
                StarsAmount.text = _definition.stars.ToString();
                StarsIcon.gameObject.SetActive(true);
            }
            else
            {
                StarsIcon.gameObject.SetActive(false);
            }

            // index counts from 1, so with slots = 3 the first three icons are shown and the rest
            // are hidden. Every icon is emptied first, so no hero from a previous opening stays in
            // a slot.
            int index = 1;
            foreach(var heroIcon in HeroIcons)
            {
                heroIcon.SetHeroData(null, PopupId, false);
                heroIcon.HideLevelPanel();
                heroIcon.gameObject.SetActive(index <= _definition.slots);
                index++;
            }

            RefreshFulified();
            ShowNoCurrencies();
            Tick();
            // Asks the hero list to show itself alongside this popup; activation completion and
            // deactivation are forwarded the same way below.
            EventAggregator.Trigger(typeof(QuestHeroListBehaviour.OnShowRequestedEvent));
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            EventAggregator.Trigger(typeof(QuestHeroListBehaviour.OnActivateParentCompletedEvent));
        }

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            base.PresentationContext.RemoveTickableBehaviour(this);
            EventAggregator.Trigger(typeof(QuestHeroListBehaviour.OnDeactivateParentEvent));
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // HeroIcon clicks arrive through the shared aggregator from any popup, which is why
            // OnHeroIconClicked filters them by IsActive and ParentPopup.
            EventAggregator.Register<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
        }
        
        public void Tick()
        {
            if (_data.StartedAt != null)
            {
                var now = Context.BackendTime.GetTime();
                var data = _data.StartedAt ?? DateTime.Now;
                double elapsed = TimeUtils.SecondsElapsed(now, data);
                // Only the text changes here; the button visibility chosen on activation stays as
                // it was.
                if (elapsed > _definition.time_to_complete)
                {                    
                    TimeText.text = "Completed";
                }
                else
                {
                    var timeRemain = _definition.time_to_complete - elapsed;
                    int progress = (int)Math.Floor((float)((elapsed) * 100) / _definition.time_to_complete);
                    TimeText.text = TimeUtils.FormatRemainingTime((int)timeRemain, true);
                }
            }
        }

        protected override void Localize()
        {
            base.Localize();

            RequairementsText.text = "Requairements";
            RewardsText.text = "Rewards";
            AutofillButton.SetText("Autofill");
            StartButton.SetText("Start");
        }

        private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt)
        {
            if(IsActive == false)
                return;

            var heroIcon = evt.HeroIcon;

            if (heroIcon.ParentPopup != PopupId)
                return;

            // A Squad icon is a slot in this popup: clicking a filled one sends the hero back to
            // the list and empties the slot.
            if(heroIcon.Type == HeroIconType.Squad)
            {
                if (!heroIcon.IsEmpty())
                {
                    var heroData = GameContext.HeroModelReadOnly.GetHero(heroIcon.GetHeroInstId());
                    EventAggregator.Trigger(new QuestHeroListBehaviour.OnAddHeroRequestedEvent() { HeroData = heroData });

                    heroIcon.SetHeroData(null, PopupId, false);
                    heroIcon.HideLevelPanel();
                    RefreshFulified();
                }
            }
            else if(heroIcon.Type == HeroIconType.SquadList)
            {
                // SquadList icons are entries in the hero list; a hero that GuildQuestsModel
                // reports as locked cannot be placed.
                if (!MultiplayerContext.GuildQuestsModel.IsHeroLocked(heroIcon.GetHeroInstId()))
                {
                    var heroData = GameContext.HeroModelReadOnly.GetHero(heroIcon.GetHeroInstId());
                    HeroIcon firstEmptyHeroIcon = null;
                    int index = 0;
                    foreach (var hi in HeroIcons)
                    {
                        // Only the first slots icons count. If all of them are filled, the click
                        // does nothing and the hero stays in the list.
                        if (index < _definition.slots && hi.IsEmpty())
                        {
                            firstEmptyHeroIcon = hi;
                            break;
                        }
                        index++;
                    }
                    if (firstEmptyHeroIcon != null)
                    {
                        // The hero is removed from the list only after a free slot has been found,
                        // so it is never dropped from both places.
                        EventAggregator.Trigger(new QuestHeroListBehaviour.OnRemoveHeroRequestedEvent() { HeroData = heroData });
                        firstEmptyHeroIcon.SetHeroData(heroData, PopupId, false);
                        RefreshFulified();
                    }
                }                
            }
        }

        private void RefreshFulified()
        {
            // All checks start hidden and are turned on only for requirements the current squad
            // meets.
            StarsCheck.gameObject.SetActive(false);
            ElementCheck.gameObject.SetActive(false);
            ProfessionCheck.gameObject.SetActive(false);
            PowerCheck.gameObject.SetActive(false);

            var squad = new List<IHeroDataReadOnly>();

            double currentPower = 0;
            // Power is summed over every filled icon, and the same heroes form the squad passed to
            // CheckRequirements.
            foreach(var icon in HeroIcons)
            {
                if (!icon.IsEmpty())
                {
                    currentPower += icon.HeroData.Power;
                    squad.Add(icon.HeroData);
                }
            }
            CurrentPowerText.text = NumberFormatter.ToFormattedString(currentPower);

            var checkResult = _questSlotsFiller.CheckRequirements(squad, _definition);
            // The BitArray is read in the order stars, element, profession, and index advances
            // only for requirements the definition has. For example, with no stars but an element
            // and a profession, the element is bit 0 and the profession is bit 1.
            int index = 0;
            if(_definition.stars > 0)
            {
                StarsCheck.gameObject.SetActive(Fulified(checkResult.BinaryCheck, index));
                ++index;
            }
            if (!String.IsNullOrEmpty(_definition.element))
            {
                ElementCheck.gameObject.SetActive(Fulified(checkResult.BinaryCheck, index));
                ++index;
            }
            if (!String.IsNullOrEmpty(_definition.profession))
            {
                ProfessionCheck.gameObject.SetActive(Fulified(checkResult.BinaryCheck, index));
                ++index;
            }
            if(_definition.power > 0)
            {
                // Power is judged from the check result's Power value rather than from a bit.
                PowerCheck.gameObject.SetActive(checkResult.Power >= _definition.power);
            }
        }

        private bool Fulified(BitArray BinaryCheck, int index)
        {
            // A null BitArray counts as not met, so no check is shown.
            return (BinaryCheck != null && BinaryCheck[index]);
        }

        public void OnAutofillClicked()
        {
            // Every placed hero goes back to the list before a fresh squad is chosen.
            foreach(var heroIcon in HeroIcons)
            {
                if (!heroIcon.IsEmpty())
                {
                    EventAggregator.Trigger(new QuestHeroListBehaviour.OnAddHeroRequestedEvent() { HeroData = heroIcon.HeroData });
                    heroIcon.SetHeroData(null, PopupId, false);
                    heroIcon.HideLevelPanel();
                }
            }

            var heroesWithoutSameMission = new List<IHeroDataReadOnly>();

            // Heroes that GuildQuestsModel reports as locked are left out of the candidate pool.
            foreach(var hero in GameContext.HeroModelReadOnly.PlayerHeroesReadOnly)
            {
                if (!MultiplayerContext.GuildQuestsModel.IsHeroLocked(hero.InstId))
                {
                    heroesWithoutSameMission.Add(hero);
                }
            }
            var fullSquadModel = _questSlotsFiller.FindCandidates(heroesWithoutSameMission, _definition);
            int index = 0;
            // Candidates are taken from the end of the returned list while icons fill from the
            // first, so candidates A, B, C become slots C, B, A. The loop stops once every
            // HeroIcon is filled.
            for(int i = fullSquadModel.Count-1; i >= 0; --i)
            {
                var candidate = fullSquadModel[i];
                if(index < HeroIcons.Count)
                {
                    var hero = GameContext.HeroModelReadOnly.GetHero(candidate.Id);
                    var icon = HeroIcons[index];
                    icon.SetHeroData(hero, PopupId, false);
                    // Each placed hero is removed from the list so it cannot be placed twice.
                    EventAggregator.Trigger(new QuestHeroListBehaviour.OnRemoveHeroRequestedEvent() { HeroData = hero });
                }
                else
                {
                    break;
                }
                ++index;

                
            }

            RefreshFulified();

            Log.Debug("OK");
        }

        public void OnStartClicked()
        {
            var heroes = new List<IHeroDataReadOnly>();
            _squad = new List<QuestSquadSlot>();
            int index = 0;
            int slot = 0;
            // Collects heroes from every filled slot within the quest's slot count, skipping
            // empty slots.
            foreach (var heroIcon in HeroIcons)
            {
                // The increment is postfix, so the comparison uses the count before this icon;
                // with slots = 3 the fourth icon ends the loop.
                if (slot++ >= _definition.slots)
                    break;
                if (heroIcon.IsEmpty())
                    continue;
                // Id counts only filled slots, so ids stay contiguous: icons A, empty, B give ids
                // 0 and 1.
                _squad.Add(new QuestSquadSlot() { Id = index, HeroInstId = heroIcon.HeroData.InstId, PlayerId=GameContext.PlayerModelReadOnly.GetPlayerId() });
                heroes.Add(heroIcon.HeroData);

                index++;
            }

            // If the squad fails the requirements, nothing is sent and no message is shown.
            if (false == _questSlotsFiller.CheckRequirements(heroes, _definition).Fulfilled)
            {
                return;
            }

            var input = new StartQuestInput() { QuestId = _data.QuestId, Squad = _squad };
            MultiplayerContext.BackendRequestsModel.SendPostCommand<StartQuestPostRequest>(input, OnStartQuestResponse);
        }

        private void OnStartQuestResponse(object sender, Libraries.Backend.PostCommandRespondedEventArgs e)
        {
            MultiplayerContext.GuildQuestsModel.StartQuest(_data.QuestId, _squad);
            // The start is recorded in the model only after the backend responds, and the popup
            // then closes.
            DeactivateView(true);
        }
    }
}
