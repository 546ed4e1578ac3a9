/*
 * Drives the fight screen's loot flow. When a stage starts, it splits the stage's rewards at
 * random among the enemy units. When one of those units dies, it sends that unit's share to the
 * campaign model as a loot command and announces each reward with an OnRewardEvent, which spawns a
 * pooled flying reward aimed at the loot button. On arrival, the button, full-loot visuals and
 * optional floating text are refreshed. Clicking the button opens the rewards popup and claims
 * everything at once, with a double claim when the popup reports it, and a confirmed campaign
 * reset clears the pending pool, issues the reset command and shows its reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Game;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
	public class RewardsComponent : FightComponentBehaviour
	{
		/// <summary>
		/// Static, so one switch covers every instance; when false, OnFlyingComplete still updates
		/// the button but shows no floating text.
		/// </summary>
		public static bool ShowLootText;

		public Image LootNotificationIcon;
		public RectTransform CanvasRect;
		public ButtonElement LootButton;
		public Image FullLootIcon;
		public Image FullLootBackground;
		public Transform LootTextsContainer;

		/// <summary>
		/// Pending rewards keyed by enemy hero InstId, filled at stage start; a hero's entry is
		/// removed when it dies, so each list is paid out at most once.
		/// </summary>
		private Dictionary<int, List<Reward>> _rewardsPool;
		private IRandom _random;

		/// <summary>
		/// Rewards still flying toward the loot button; OnReward adds entries and OnFlyingComplete
		/// removes them.
		/// </summary>
		private readonly List<FlyingRewardBehaviour> _flyingRewards = new List<FlyingRewardBehaviour> ();
		/// <summary>
		/// Last reset-ready state sent through OnRefreshResetEvent, so RefreshResetButton only
		/// fires on a change.
		/// </summary>
		private bool _resetIsReady;
		private Animator _lootButtonAnimator;

		#region implemented abstract members of PixelUnityBehavior

		public override void OnGameContextReady ()
		{
			base.OnGameContextReady ();
			_lootButtonAnimator = LootButton.GetComponent<Animator> ();
			_rewardsPool = new Dictionary<int, List<Reward>> ();
			_random = new MRandom ();
			// Seeded from the current time, so the split of rewards among enemies differs between
			// runs.
			_random.Seed = TimeUtils.Current ();
		}

		protected override void RegisterEvents ()
		{
			base.RegisterEvents ();
			EventAggregator.Register<StageEndedEvent> (OnStageEnded);
			EventAggregator.Register<WaveWonEvent> (OnWaveWon);
			EventAggregator.Register<WaveLostEvent> (OnWaveLost);
			EventAggregator.Register<OnLoopOpenCompletedEvent> (OnLoopOpenCompleted);
			EventAggregator.Register<LastFightInStageWonEvent> (OnLastFightInStageWon);
			EventAggregator.Register<StageStartedEvent> (OnStageStarged);
			EventAggregator.Register<OnUnitDiedEvent> (OnUnitDiedHandler);
			EventAggregator.Register<OnRewardEvent> (OnReward);
			EventAggregator.Register<ResetCampaignBehaviour.OnResetCampaignConfirmedEvent> (OnResetCampaignConfirmed);
			EventAggregator.Register<OnPopupCloseCompletedEvent> (OnPopupClosed);
		}

		protected override void UnregisterEvents ()
		{
			base.UnregisterEvents ();
			EventAggregator.Unregister<StageEndedEvent> (OnStageEnded);
			EventAggregator.Unregister<WaveWonEvent> (OnWaveWon);
			EventAggregator.Unregister<WaveLostEvent> (OnWaveLost);
			EventAggregator.Unregister<OnLoopOpenCompletedEvent> (OnLoopOpenCompleted);
			EventAggregator.Unregister<LastFightInStageWonEvent> (OnLastFightInStageWon);
			EventAggregator.Unregister<StageStartedEvent> (OnStageStarged);
			EventAggregator.Unregister<OnUnitDiedEvent> (OnUnitDiedHandler);
			EventAggregator.Unregister<OnRewardEvent> (OnReward);
			EventAggregator.Unregister<ResetCampaignBehaviour.OnResetCampaignConfirmedEvent> (OnResetCampaignConfirmed);
			EventAggregator.Unregister<OnPopupCloseCompletedEvent> (OnPopupClosed);
		}

		#endregion

		private void OnPopupClosed (OnPopupCloseCompletedEvent evt)
		{
			if (evt.PopupId == Popup.RewardsList) {
				RefreshLootButton ();
			}
		}
		
		private void OnStageStarged (StageStartedEvent evt)
		{
			// Like the other fight handlers here, ignores events raised for a different core loop.
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			PrepareRewardsForCurrentStage (FightViewDataProvider.RightFightTeam);
		}

		private void OnLastFightInStageWon (LastFightInStageWonEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
		}


		private void OnLoopOpenCompleted (OnLoopOpenCompletedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			if (!IsLootEmpty ()) {
				EventAggregator.Trigger (typeof(IgnoreLootNotificationsEvent));
			}
			RefreshLootButton ();
		}

		private void OnStageEnded (StageEndedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			AutoCollectRewardsFromScreen ();
		}

		private void OnWaveWon (WaveWonEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			AutoCollectRewardsFromScreen ();
		}

		private void OnWaveLost (WaveLostEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			AutoCollectRewardsFromScreen ();
		}

		private void PrepareRewardsForCurrentStage (FightTeam enemyTeam)
		{
			var squadRewards = GameContext.CampaignModelReadOnly.GetRewardsForStage (GameContext.CampaignModelReadOnly.CurrentStage);

			// Maps a running 0-based index to the same List instances stored in _rewardsPool, so
			// adding a reward through the index fills that hero's pool entry.
			var dictionary = new Dictionary<int, List<Reward>> ();

			int index = 0;
			// Create rewards pool for each enemy
			foreach (var fightSquad in enemyTeam.Squads) {
				foreach (var heroData in fightSquad.HeroDatas) {
					var rewards = new List<Reward> ();
					// Dictionary.Add throws on a duplicate key, so each InstId must be unique and
					// not already pooled; ClearPoolRewards empties the pool.
					_rewardsPool.Add (heroData.InstId, rewards);
					dictionary.Add (index, rewards);
					index++;
				}
			}
			// Fair random rewards to each enemy
			if (index > 0) {
				// Each stage reward goes to one enemy picked by _random.Int(0, index); with 3
				// enemies the keys are 0, 1 and 2, so one enemy may get several rewards and
				// another none. With no enemies this loop is skipped and the stage rewards go to
				// nobody.
				foreach (var reward in squadRewards) {
					var randIndex = _random.Int (0, index);
					dictionary [randIndex].Add (reward);
				}
			}
		}
		private void OnUnitDiedHandler (OnUnitDiedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			// Only heroes that got a pool entry at stage start drop loot.
			if (_rewardsPool.ContainsKey (evt.HeroData.InstId)) {
				var isLootFull = IsLootFull ();
				var rewards = _rewardsPool [evt.HeroData.InstId];
				// A full loot blocks the add command, but the reward events below still fire with
				// CanAddReward false, so the drop ends in "Loot is full".
				if (!isLootFull && rewards.Count > 0) {
					AddCommand (new CampaignAddLootInput {
						Rewards = rewards
					});
				}
				foreach (var reward in rewards) {
					EventAggregator.Trigger (new OnRewardEvent {
						CoreLoop = CoreLoop,
						Reward = reward,
						UnitView = evt.UnitView,
						CanAddReward = !isLootFull
					});
				}
				
				// Removing the entry turns a repeated death event for the same InstId into a
				// no-op.
				_rewardsPool.Remove (evt.HeroData.InstId);
			}
		}

		public RewardsDictionary GetRewardsForLoot ()
		{
			var result = new RewardsDictionary ();
			var rewards = GameContext.CampaignModelReadOnly.GetRewards ();
			result.AddRewards (rewards);
			// Returns null rather than an empty dictionary when there is nothing to claim;
			// OnLootClicked uses that to skip the popup and claim.
			if (rewards.Count > 0)
				return result;

			return null;
		}

		public void ClearPoolRewards ()
		{
			_rewardsPool.Clear ();
		}

		public void RefreshLootButton ()
		{
			// The button can be pressed only while the campaign model holds at least one reward.
			var lootReady = (GameContext.CampaignModelReadOnly.GetRewards ().Count > 0);
			LootButton.interactable = lootReady;

			var isLootFull = IsLootFull ();
			FullLootBackground.gameObject.SetActive (isLootFull);
			FullLootIcon.gameObject.SetActive (isLootFull);

			LootNotificationIcon.gameObject.SetActive (lootReady);

			EventAggregator.Trigger<OnLootChangedEvent> (new OnLootChangedEvent {
				IsLootReady = lootReady,
				IsLootFull = isLootFull
			});

			_lootButtonAnimator.SetBool ("lootFull", IsLootFull ());
		}

		public void RefreshResetButton ()
		{
			var fieldPlayed = GameContext.CampaignModelReadOnly.CanReset ();
			// Events go out only when CanReset differs from _resetIsReady; since that starts
			// false, a first call while reset is unavailable sends nothing.
			if (fieldPlayed) {
				if (!_resetIsReady) {
					EventAggregator.Trigger<OnRefreshResetEvent> (new OnRefreshResetEvent {
						ResetIsReady = true
					});
				}
				_resetIsReady = true;
			} else {
				if (_resetIsReady) {
					EventAggregator.Trigger<OnRefreshResetEvent> (new OnRefreshResetEvent {
						ResetIsReady = false
					});
				}
				_resetIsReady = false;
			}
		}

		public bool IsLootFull ()
		{
			// Loot counts as full only when the model refuses more rewards and already holds at
			// least one, so an empty loot is never full even if CanAddReward is false.
			var canReceiveReward = GameContext.CampaignModelReadOnly.CanAddReward ();

			if (!canReceiveReward) {
				var rewards = GameContext.CampaignModelReadOnly.GetRewards ();
				if (rewards.Count > 0) {
					return true;
				}
			}

			return false;
		}

		public bool IsLootEmpty ()
		{
			var rewards = GameContext.CampaignModelReadOnly.GetRewards ();
			if (rewards.Count > 0) {
				return false;
			}
			return true;
		}

		#region Events
		public void OnLootClicked ()
		{
			var rewardsForLoot = GetRewardsForLoot ();
			// The click animation plays even when there is nothing to claim; only a non-null
			// result opens the popup and claims.
			_lootButtonAnimator.SetTrigger ("clicked");

			if (rewardsForLoot != null) {
				// The popup gets rewardsForLoot, built before the claim command below is added.
				Context.PopupModel.OpenPopup<RewardsListBehaviour.RewardsListProperties> (Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties {
					Rewards = rewardsForLoot,
					ReadOnly = false,
					ShowDoubleClaim = true,
					ShowBlueButton = true
				});

				// Registered once, so each click listens for a single claim press; the level-up
				// cache started next is flushed in OnClaimClicked.
				EventAggregator.RegisterOnce<RewardsListBehaviour.OnClaimClickedEvent> (OnClaimClicked);
				Context.LevelUpModel.StartCache ();

				var rewards = GameContext.CampaignModelReadOnly.GetRewards ();
				RewardsDictionary aggRewards = new RewardsDictionary ();
				aggRewards.AddRewards (rewards);

				// The current rewards pass through a RewardsDictionary and back to a list before
				// being sent in the claim command.
				rewards = aggRewards.ToList ();

				AddCommand (new ClaimCampaignRewardsInput {
					Rewards = rewards
				});
				RefreshResetButton ();
			}
		}

		private void OnClaimClicked (RewardsListBehaviour.OnClaimClickedEvent evt)
		{
			// A double claim sends a fresh copy of GetPrevRewards as
			// DoubleClaimCampaignRewardsInput; a single claim sends nothing more, since
			// OnLootClicked already claimed.
			if (evt.IsDouble) {
				var rewards = GameContext.CampaignModelReadOnly.GetPrevRewards ();
				var aggRewards = new List<Reward> ();

				foreach (var reward in rewards) {
					aggRewards.Add (reward);
				}
				AddCommand (new DoubleClaimCampaignRewardsInput {
					Rewards = aggRewards
				});

			}
			// Ends the cache that OnLootClicked started, whichever claim was chosen.
			Context.LevelUpModel.FlushCache ();
			RefreshLootButton ();
		}
		#endregion

		private void OnReward (OnRewardEvent evt)
		{
			if (evt.CoreLoop != CoreLoop) {
				return;
			}
			var pools = PresentationContext.Pools;
			// Pooled instance parented to this component's transform.
			var flyingRewardBehaviour = pools.Acquire<FlyingRewardBehaviour> (transform);
			Vector3 screenPosition;
			// Without a unit view, the reward starts from the camera's own position projected to
			// the screen.
			if (evt.UnitView != null) {
				screenPosition = FightUtils.WorldToScreenPosition (evt.UnitView.transform.position, FightBaseBehaviour.Camera, Canvas);
			} else {
				screenPosition = FightUtils.WorldToScreenPosition (FightBaseBehaviour.Camera.transform.position, FightBaseBehaviour.Camera, FightBaseBehaviour.Canvas);
			}
				

			// Subtracts half the canvas size so the point becomes an offset from the canvas
			// centre: on a 1080×1920 canvas, (540, 960) becomes (0, 0) and (0, 0) becomes (-540,
			// -960).
			var halfRect = new Vector3 (CanvasRect.sizeDelta.x / 2f, CanvasRect.sizeDelta.y / 2f);
			screenPosition -= halfRect;
			flyingRewardBehaviour.transform.localPosition = screenPosition;
			flyingRewardBehaviour.transform.rotation = Quaternion.identity;
			flyingRewardBehaviour.SetReward (evt.Reward, evt.CanAddReward);

			// The first target is the reward's world position shifted at random by up to 6 units
			// sideways and 3 up or down; FlyTo also receives the loot button's transform.
			screenPosition = flyingRewardBehaviour.transform.position + new Vector3 (UnityEngine.Random.Range (-6f, 6f), UnityEngine.Random.Range (-3f, 3f), 0f);

			flyingRewardBehaviour.FlyTo (screenPosition, LootButton.transform);
			flyingRewardBehaviour.FlyingCompleteEvent += OnFlyingComplete;

			_flyingRewards.Add (flyingRewardBehaviour);
		}

		private void OnFlyingComplete (FlyingRewardBehaviour flyingReward)
		{
			// Unsubscribing first stops a pooled instance that is later reused from calling this
			// handler more than once.
			flyingReward.FlyingCompleteEvent -= OnFlyingComplete;
			if (_flyingRewards.Contains (flyingReward)) {
				_flyingRewards.Remove (flyingReward);
			}
			RefreshLootButton ();

			string text;
			// CanAddReward was fixed when the reward spawned, so the text reflects whether the
			// loot had room at the unit's death, not now.
			if (!flyingReward.CanAddReward) {
				_lootButtonAnimator.SetTrigger ("lootEnteredFull");
				text = "Loot is full";
			} else {
				_lootButtonAnimator.SetTrigger ("lootEntered");
				var reward = flyingReward.GetReward ();
				// Builds "+", then the amount only when it is above 1, then the definition name: 5
				// of a currency named Coin gives "+5 Coin", and 1 gives "+Coin".
				text = "+";
				if (reward.Amount > 1) {
					text += reward.Amount + " ";
				}

				switch (reward.RewardType) {
				case RewardType.Currencies:
					text += DefinitionsModel.CurrencyDefModel.GetDefinition (reward.TypeId, false, true).name;
					break;
				case RewardType.Heroes:
					text += DefinitionsModel.HeroDefModel.GetDefinition (reward.TypeId, false, true).name;
					break;
				case RewardType.Weapons:
					text += DefinitionsModel.WeaponsDefModel.GetDefinition (reward.TypeId, false, true).name;
					break;
				case RewardType.Items:
					text += DefinitionsModel.ItemDefModel.GetDefinition (reward.TypeId, false, true).name;
					break;
				case RewardType.Shards:
					text += DefinitionsModel.ShardsDefModel.GetDefinition (reward.TypeId, false, true).name;
					break;
				default:
					// Any reward type outside the five handled ones throws.
					throw new ArgumentOutOfRangeException ();
				}
			}
			if (ShowLootText) {
				PresentationContext?.FlyingUITexts.ShowFlyingLootText ("FlyingUIRewardText", text, LootTextsContainer);
			}
		}

		private void AutoCollectRewardsFromScreen ()
		{
			// Called on wave win, wave loss and stage end; asks every reward still in flight to
			// finish at once.
			foreach (var reward in _flyingRewards) {
				reward.ForceCompleted ();
			}
		}

		#region campaign reset

		private void OnResetCampaignConfirmed (ResetCampaignBehaviour.OnResetCampaignConfirmedEvent evt)
		{
			// Drops rewards still waiting on living enemies.
			ClearPoolRewards ();
			// The reset reward is read before the reset command is added, so it comes from the
			// campaign state as it stood before the reset.
			var reward = GameContext.CampaignModelReadOnly.GetResetReward (evt.IsDouble);
			if (evt.IsDouble) {
				AddCommand (new CampaignStageDoubleResetInput ());
			} else {
				AddCommand (new CampaignStageResetInput ());
			}
			// The restart request always targets the campaign loop, whatever this component's
			// CoreLoop is.
			EventAggregator.Trigger (new FightBaseBehaviour.StageRestartRequestedEvent {
				CoreLoop = CoreLoop.Campaign
			});
			ShowRewards (reward);
			RefreshResetButton ();
		}

		/// <summary>
		/// Shows a single reward in the rewards popup, with no double-claim option.
		/// </summary>
		private void ShowRewards (Reward reward)
		{
			var rewards = new RewardsDictionary ();
			rewards.AddReward (reward);
			Context.PopupModel.OpenPopup<RewardsListBehaviour.RewardsListProperties> (Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties {
				Rewards = rewards,
				ReadOnly = false,
				ShowDoubleClaim = false,
				ShowBlueButton = true
			});
		}
		#endregion

	}
}
