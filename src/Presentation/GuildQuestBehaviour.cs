/*
 * Renders one guild quest as a list cell and keeps its countdown current. SetData looks up the
 * quest's definition, fills in the name, difficulty, full duration and reward icon, and resets the
 * buttons and slider. It then calls Tick, which a parent view also calls repeatedly to move a
 * started quest between its in-progress and completed states. The click handlers either open the
 * detail popup or send lock, cancel or claim requests. Lock and cancel change GuildQuestsModel
 * only in their backend response callbacks, while claim removes the quest from the model right
 * after queuing its command.
 */
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Multiplayer;
using DalleMex.Common;
using System;
using Newtonsoft.Json;
using Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class GuildQuestBehaviour : Behaviour
    {
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI DifficultyText;
        public CurrencyIcon Reward1Icon;
        public CurrencyIcon Reward2Icon;
        public TextButtonElement ClaimButton;
        public TextButtonElement CancelButton;
        public Button LockButton;
        public Button LockedButton;

        public Slider TimeSlider;
        public TextMeshProUGUI TimeText;

        /// <summary>
        /// Set by SetData and read by every other member, so SetData must run before Tick or any
        /// click handler.
        /// </summary>
        GuildQuestData _data;
        GuildQuestDefData _definition;

        public void SetData(GuildQuestData data)
        {
            _data = data;
            _definition = Context.GameContext.DefinitionsModel.GuildQuestsDefModel.GetDefinition(_data.QuestId);
            NameText.text = _definition.name;
            DifficultyText.text = _definition.difficulty;
            // Both buttons start hidden and Tick shows one of them only for a started quest, so an
            // unstarted quest shows neither.
            ClaimButton.Hide();
            CancelButton.Hide();
            TimeText.text = TimeUtils.FormatExpiresTime(_definition.time_to_complete);

            int rewardDefId = Context.GameContext.RewardsModelReadOnly.GetRewardDefId(_definition.reward_type.ToEnum<RewardType>(), _definition.reward_id);
            var reward1 = new Reward
            {
                Amount = _definition.reward_amount,
                Type = _definition.reward_type,
                TypeId = rewardDefId
            };
            string icon1 = Context.GameContext.RewardsModelReadOnly.GetRewardIcon(reward1);
            Reward1Icon.SetSprite(icon1);

            // The slider works in percent: Tick writes a 0–100 progress value into it and reveals
            // it only while a started quest is still running.
            TimeSlider.maxValue = 100f;
            TimeSlider.value = 0f;
            TimeSlider.gameObject.SetActive(false);

            LockButton.gameObject.SetActive(!_data.Locked);
            LockedButton.gameObject.SetActive(_data.Locked);

            Tick();
            
        }

        public void Tick()
        {
            // A quest with no StartedAt is left exactly as SetData drew it.
            if(_data.StartedAt != null)
            {                
                var now = Context.BackendTime.GetTime();
                var data = _data.StartedAt ?? DateTime.Now;
                double elapsed = TimeUtils.SecondsElapsed(now, data);
                // The comparison is strictly greater, so at exactly time_to_complete the quest
                // still shows as running with 0 remaining.
                if(elapsed > _definition.time_to_complete)
                {
                    ClaimButton.Show();
                    CancelButton.Hide();
                    TimeText.text = "Completed";
                    TimeSlider.value = 0f;
                    TimeSlider.gameObject.SetActive(false);
                }
                else
                {
                    var timeRemain = _definition.time_to_complete - elapsed;
                    // Example: time_to_complete 7200 and elapsed 1800 give floor(180000 / 7200) =
                    // 25, so the slider sits at 25 and the text shows 5400 seconds remaining.
                    int progress = (int)Math.Floor((float)((elapsed) * 100) / _definition.time_to_complete);
                    ClaimButton.Hide();
                    CancelButton.Show();
                    TimeText.text = TimeUtils.FormatRemainingTime((int)timeRemain, true);
                    TimeSlider.value = progress;
                    TimeSlider.gameObject.SetActive(true);
                }
            }
        }

        public void OnClicked()
        {
            Context.PopupModel.OpenPopup<GuildQuestDetailBehaviour.OpenProperties>(Popup.GuildQuestDetail, new GuildQuestDetailBehaviour.OpenProperties()
            {
                QuestData = _data
            });
        }

        public void OnLockClicked()
        {
            var input = new LockQuestInput() { QuestId = _data.QuestId };
            // The model is toggled only in OnLockQuestResponse, after the backend answers, not at
            // click time.
            MultiplayerContext.BackendRequestsModel.SendPostCommand<LockQuestPostRequest>(input, OnLockQuestResponse);
        }

        private void OnLockQuestResponse(object sender, Libraries.Backend.PostCommandRespondedEventArgs e)
        {            
            MultiplayerContext.GuildQuestsModel.ChangeLockQuest(_data.QuestId);
        }

        public void OnCancelClicked()
        {
            var input = new CancelQuestInput() { QuestId = _data.QuestId };
            MultiplayerContext.BackendRequestsModel.SendPostCommand<CancelQuestPostRequest>(input, OnCancelQuestResponse);
        }

        private void OnCancelQuestResponse(object sender, Libraries.Backend.PostCommandRespondedEventArgs e)
        {
            MultiplayerContext.GuildQuestsModel.CancelQuest(_data.QuestId);
        }


        public void OnClaimClicked()
        {
            AddCommand(new GuildQuestClaimCommandInputData() { QuestId = _data.QuestId });
            // Unlike lock and cancel, the quest leaves the model as soon as the claim command is
            // queued, without waiting for a response.
            MultiplayerContext.GuildQuestsModel.RemoveQuest(_data.QuestId);
        }
    }
}
