/*
 * Shows or hides a boss-stage button through Animator triggers, driven by stage events and the
 * campaign model. Stage-start and stage-won events for this component's core loop both lead to
 * ShowStartBossStageButtonIfValid; the stage-start path is deferred by DelayedCall. _isVisible
 * stops repeated triggers while the button is up, and _stageId decides between the entry animation
 * and the waiting animation. A click starts the boss stage through a command unless the loot is
 * full.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using Shared.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class BossStageButtonComponent : FightComponentBehaviour
	{
		public RectTransform CenterButton;

		public RectTransform NormalButton;

		public RectTransform Glow;

		public GameObject ClickBg;

		private Animator _animator;

		private int _stageId;

		private bool _isVisible;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			// The Animator is looked up here, so every trigger method depends on this hook having
			// run first.
			_animator = GetComponent<Animator>();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			base.EventAggregator.Register<StageWonEvent>(OnStageWon, HandlerPriority.NORMAL);
			base.EventAggregator.Register<StageStartedEvent>(OnStageStarted, HandlerPriority.NORMAL);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			base.EventAggregator.Unregister<StageWonEvent>(OnStageWon);
			base.EventAggregator.Unregister<StageStartedEvent>(OnStageStarted);
		}

		private void OnStageStarted(StageStartedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			// Runs the check 0.1 later through DelayedCall.To rather than inside the event
			// handler.
			DelayedCall.To(delegate
			{
				ShowStartBossStageButtonIfValid();
			}, 0.1f);
		}

		private void OnStageWon(StageWonEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			ShowStartBossStageButtonIfValid();
		}

		/// <summary>
		/// The button is wanted when IsMaxStageBoss is true and the current stage is not
		/// GetMaxStageId. Showing happens only on a hidden-to-visible change, so a second event
		/// while visible does nothing. A new stage plays "start"; the same stage plays "waiting".
		/// For example, if the button was hidden on stage 4 and stage 4 wants it again, "waiting"
		/// plays.
		/// </summary>
		private void ShowStartBossStageButtonIfValid()
		{
			ICampaignModel campaignModelReadOnly = GameContext.CampaignModelReadOnly;
			bool showButton = campaignModelReadOnly.IsMaxStageBoss();
			if (campaignModelReadOnly.CurrentStage == campaignModelReadOnly.GetMaxStageId())
			{
				showButton = false;
			}
			if (showButton && !_isVisible)
			{
				_isVisible = true;
				if (_stageId != campaignModelReadOnly.CurrentStage)
				{
					PlayCenterButtonEntry();
					// Recorded after the entry plays, so a later show on this same stage takes the
					// "waiting" branch.
					_stageId = campaignModelReadOnly.CurrentStage;
				}
				else
				{
					PlayWaiting();
				}
			}
			else if (!showButton)
			{
				Hide();
			}
		}

		private void PlayWaiting()
		{
			_animator.SetTrigger("waiting");
		}

		private void PlayCenterButtonEntry()
		{
			_animator.SetTrigger("start");
		}

		public void OnBgClicked()
		{
			_animator.SetTrigger("move");
		}

		public void OnBossStageButtonClicked()
		{
			LogMethod("BossStageButtonComponent.OnBossStageButtonClicked");
			if (GameContext.CampaignModelReadOnly.IsMaxStageBoss())
			{
				// With full loot, no command is sent and the button stays up; a flying text shows
				// the "BossButtonFullLoot" definition instead.
				if (!GameContext.CampaignModelReadOnly.IsLootFull())
				{
					AddCommand(default(CampaignStartBossStageInput));
					// Hidden right after the command so _isVisible is false and the next valid
					// check can show the button again.
					Hide();
					return;
				}
				string text = DefinitionsModel.UITextsDefModel.GetDefinition("BossButtonFullLoot").text;
				base.PresentationContext.FlyingUITexts.ShowFlyingText("FlyingUIText", text);
			}
			else
			{
				Log.Warning("CampaignBehaviour.OnBossStageButtonClicked player has NOT reached to the boss stage yet");
			}
		}

		/// <summary>
		/// Resets the other triggers first, so a pending "start", "move" or "waiting" cannot fire
		/// after "hide".
		/// </summary>
		private void Hide()
		{
			_animator.ResetTrigger("start");
			_animator.ResetTrigger("move");
			_animator.ResetTrigger("waiting");
			_animator.SetTrigger("hide");
			_isVisible = false;
		}
	}
}
