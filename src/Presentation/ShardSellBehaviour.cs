/*
 * Lets the player sell some or all of a shard's units. On activation the amount field is capped at
 * the owned amount and preset to it, so the default is to sell everything. The field's change
 * event keeps the reward list's amount in step with the input. Confirming queues a sell command
 * with the entered amount and closes the popup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DalleMex.Game;
using DalleMex.Presentation;


namespace DalleMex.Presentation
{
	public class ShardSellBehaviour : PopupBehaviour<ShardSellBehaviour.OpenProperties>
	{
		public class OpenProperties : PopupProperties
		{
			public IShardDataReadOnly ShardData;
		}

		public RewardListBehaviour RewardsList;
		public ShardSlot ShardSlot;
		public InputFieldElement AmountInputField;
		public TextMeshProUGUI TitleText;

		private IShardDataReadOnly _shardData;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.ShardSell;
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			// Paired with the removal in UnregisterEvents, so the handler is attached only once
			// per registration cycle.
			AmountInputField.ValueChangedDelegateEvent += OnValueChanged;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			AmountInputField.ValueChangedDelegateEvent -= OnValueChanged;
		}

		protected override void OnActivateStarted(OpenProperties properties)
		{
			base.OnActivateStarted(properties);

			_shardData = properties.ShardData;

			ShardSlot.SetShardData(_shardData, PopupId);

			TitleText.text = GameContext.ShardModelReadOnly.GetShardTitle(_shardData);

			AmountInputField.SetMaxValue(_shardData.GetAmount());
			AmountInputField.SetLongValue(_shardData.GetAmount());

			// The currency bar shows the currencies that selling this shard would pay out.
			ShowCurrenciesFromRewards(_shardData.GetSellRewards(GameContext.RewardsModelReadOnly));
			DrawRewards();
		}


		private void OnValueChanged()
		{
			long amount = AmountInputField.GetLongValue();
			RewardsList.SetAmount(amount);
		}


		private void DrawRewards()
		{
			// Reads the value just preset by OnActivateStarted, so the first draw uses the full
			// owned amount.
			long amount = AmountInputField.GetLongValue();
			List<Reward> rewards = _shardData.GetSellRewards(GameContext.RewardsModelReadOnly);
			RewardsList.Draw(rewards, amount);
		}

		public void OnSellClicked()
		{
			long amount = AmountInputField.GetLongValue();

			// The amount comes straight from the field, whose maximum was set to the owned amount
			// on activation.
			AddCommand(new SellShardCommandInputData() { ShardDefId = _shardData.def_id, Amount = amount });
			DeactivateView(true);
		}
	}
}
