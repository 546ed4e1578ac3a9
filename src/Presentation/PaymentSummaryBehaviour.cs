/*
 * Popup that lists the rewards bought by a set of payments and claims them when closed. Activation
 * merges each payment's product reward into one rewards dictionary, rebuilds pooled reward icons
 * from it and sets the camera depth. Closing sends one claim command per payment.
 */
using System.Collections.Generic;
using DalleMex.Game;
using DalleMex.Multiplayer;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using TMPro;

namespace DalleMex.Presentation
{
	public class PaymentSummaryBehaviour : PopupBehaviour<PaymentSummaryBehaviour.PaymentSummaryProperties>
	{
		public class PaymentSummaryProperties : PopupProperties
		{
			public List<PaymentBackendData> Payments;
			public float OverrideCameraDepth;
		}

		private List<PaymentBackendData> _payments;
		public Transform Container;
		public Camera Camera;
		private float _cameraDepth;

		private RewardsDictionary _rewards;
		private List<IRewardIcon> _icons;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.PaymentSummary;

			_icons = new List<IRewardIcon>();
			// The camera's own depth is captured once, so an override from one opening does not
			// carry over to the next.
			_cameraDepth = Camera.depth;
		}

		protected override void OnActivateStarted(PaymentSummaryProperties properties)
		{
			base.OnActivateStarted(properties);

			_payments = properties.Payments;

			_rewards = new RewardsDictionary();

			foreach (var payment in _payments)
			{
				_rewards.AddReward(GameContext.ProductsModel.GetRewardFromProduct(payment.ReferenceId));
			}

			// Example: an override of 50 sets the depth to 50; an override of 0 or a negative
			// value restores the captured depth.
			Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;
			UpdateIcons(_rewards);
			ShowNoCurrencies();
		}

		private void UpdateIcons(RewardsDictionary rewards, int multiple = 1)
		{
			// Icons from a previous opening go back to the pool before new ones are created.
			foreach (var icon in _icons)
			{
				icon.ReturnToPool();
			}
			_icons.Clear();

			foreach (var pair in rewards.Data)
			{
				foreach (Reward reward in pair.Value)
				{
					var modifiedReward = reward;
					modifiedReward.Amount *= multiple;
					var item = Context.RewardIconModel.CreateRewardIcon(PresentationContext.Pools, Container, modifiedReward, PopupId);
					_icons.Add(item);
				}
			}
		}

		public override void OnCloseButtonClicked()
		{
			base.OnCloseButtonClicked();
			foreach(var payment in _payments)
			{
				AddCommand(new ClaimPaymentCommandInputData { ProductId = payment.ReferenceId, PaymentId = payment.Id}, false);
			}
		}
	}
}
