/*
 * Popup for donating soft currency to the player's own guild and viewing the guild's donation
 * level. Prices for a single donation and a ten-donation are built once from the guild definition
 * when the game context is ready. Each opening requests the guild's donation state, and the
 * response loads GuildDonationModel and triggers Draw, which compares the current level's
 * definition with the next one to fill the bonus columns and the gold bar. A donation click checks
 * the price, queues a command, updates the model locally and redraws without waiting for another
 * backend reply.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{	
	public class GuildDonationBehaviour : PopupBehaviour<PopupProperties>
	{
		private GuildData _guild;
		/// <summary>
		/// Set only in Draw; the donation handlers read its level, so they depend on a donation
		/// response having arrived.
		/// </summary>
		private GuildDonationLevelData _guildDonationLevel;

		private Price _donatePrice;
		private Price _donate10Price;
		
		public Slider XpSlider;
		public TextMeshProUGUI CurrentLevelText;
		public TextMeshProUGUI NextLevelText;
		public TextMeshProUGUI GoldText;
		
		public GuildDonationBonusesBehaviour CurrentBonuses;
		public GuildDonationBonusesBehaviour NextBonuses;
		
		public PriceButtonElement DonateButton;
		public PriceButtonElement Donate10Button;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			PopupId = Popup.GuildDonation;
			
			// Both donation prices come from the same guild definition row and are drawn on the
			// buttons once, not on every opening.
			GuildRowDefData definition = Context.GameContext.DefinitionsModel.GuildDefModel.GetDefinition(1);
			
			_donatePrice = new Price
			{
				Type = PriceType.Currencies,
				Id = 1, //soft
				Amount = definition.donation_price
			};
			
			_donate10Price = new Price
			{
				Type = PriceType.Currencies,
				Id = 1, //soft
				Amount = definition.donation_10_price
			};
			
			DonateButton.DrawPrice(_donatePrice);  //new price for donation
			Donate10Button.DrawPrice(_donate10Price); //new price for donation
		}
		
		protected override void OnActivateStarted(PopupProperties properties)
		{
			base.OnActivateStarted(properties);

			_guild = MultiplayerContext.MyGuildModel.GetMyGuild();
			
			EventAggregatorMultiplayer.RegisterOnce<GuildDonationGetRequest.GuildDonationObtainedEvent>(OnGuildDonationObtained);
			
			// The handler is registered before the request goes out, and each activation registers
			// and requests again.
			MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildDonationGetRequest>(_guild.Id);
			
			ShowCurrenciesFromPrice(_donatePrice);
		}

		private void OnGuildDonationObtained(GuildDonationGetRequest.GuildDonationObtainedEvent evt)
		{
			MultiplayerContext.GuildDonationModel.Load(evt.Donation);
			
			Draw();
		}

		private void Draw()
		{
			_guildDonationLevel	=	MultiplayerContext.GuildDonationModel.GetDonationLevel();
			
			int donationLevel = _guildDonationLevel.DonationLevel;

			GuildDonationDefData currentDefinition	= Context.GameContext.DefinitionsModel.GuildDonationDefModel.GetDefinition(donationLevel);
			// With true, a missing next level yields null here, and falling back to the current
			// definition makes both columns identical at the top level.
			GuildDonationDefData nextDefinition		= Context.GameContext.DefinitionsModel.GuildDonationDefModel.GetDefinition(donationLevel + 1, true) ?? currentDefinition; //if next prestige is last, then set next definition to curren definition

			CurrentLevelText.text = "Level " + currentDefinition.level;
			NextLevelText.text = "Level " + nextDefinition.level;

			CurrentBonuses.SetQuestsAmount(currentDefinition.quests_amount);
			CurrentBonuses.SetQuestRewards(currentDefinition.quest_rewards_coef);
			CurrentBonuses.MarketAmount(currentDefinition.market_amount);
			CurrentBonuses.DungeonTickets(currentDefinition.dungeon_tickets);
			CurrentBonuses.RaidTickets(currentDefinition.raid_tickets);
			CurrentBonuses.WarTickets(currentDefinition.war_tickets);
			
			//check if in next prestige is different value, for color filling
			NextBonuses.SetQuestsAmount(nextDefinition.quests_amount, nextDefinition.quests_amount > currentDefinition.quests_amount );
			NextBonuses.SetQuestRewards(nextDefinition.quest_rewards_coef, nextDefinition.quest_rewards_coef > currentDefinition.quest_rewards_coef);
			NextBonuses.MarketAmount(nextDefinition.market_amount, nextDefinition.market_amount > currentDefinition.market_amount);
			NextBonuses.DungeonTickets(nextDefinition.dungeon_tickets, nextDefinition.dungeon_tickets > currentDefinition.dungeon_tickets);
			NextBonuses.RaidTickets(nextDefinition.raid_tickets, nextDefinition.raid_tickets > currentDefinition.raid_tickets);
			NextBonuses.WarTickets(nextDefinition.war_tickets, nextDefinition.war_tickets > currentDefinition.war_tickets);

			XpSlider.maxValue	= nextDefinition.gold;
			// Example: at level 3, with level 4 needing 5000 gold and 1200 gold donated, the bar
			// shows 1200 of 5000. At the last level current and next are the same object, so the
			// bar is set to that level's gold and shows full.
			XpSlider.value		= currentDefinition == nextDefinition ? currentDefinition.gold : _guildDonationLevel.GoldAmount;

			GoldText.text	= Utils.NumberFormatter.ToFormattedString(XpSlider.value) + " / " + Utils.NumberFormatter.ToFormattedString(XpSlider.maxValue);
		}

		public void OnRankingClicked()
		{
			Context.PopupModel.OpenPopup<PopupProperties>(Popup.GuildDonationRanking);
		}

		public void OnDonationClicked()
		{
			// Donating is only possible while a next level definition exists; at the last level
			// the click does nothing.
			GuildDonationDefData definition = Context.GameContext.DefinitionsModel.GuildDonationDefModel.GetDefinition(_guildDonationLevel.DonationLevel + 1, true);

			if (definition != null)
			{
				if (GameContext.PriceModelReadOnly.CheckAmount(_donatePrice))
				{
					AddCommand(new GuildDonationCommandInputData { GuildId = _guild.Id, IsTen = false, Price = _donatePrice }); //new donation command

					// The model is updated locally right after queuing the command, and Draw
					// re-reads the donation level from the model, so the view changes without a
					// new backend request.
					Context.MultiplayerContext.GuildDonationModel.AddDonation(GameContext.PlayerModelReadOnly.GetPlayerId(), _donatePrice.Amount);
					Draw(); //redraw
				}
				else
				{
					DonateButton.ShowNegativeResponse(Color.red, "Not enough resources...");
				}
			}
		}
		
		public void OnDonation10Clicked()
		{
			GuildDonationDefData definition = Context.GameContext.DefinitionsModel.GuildDonationDefModel.GetDefinition(_guildDonationLevel.DonationLevel + 1, true);
			
			if (definition != null)
			{
				if (GameContext.PriceModelReadOnly.CheckAmount(_donate10Price))
				{
					AddCommand(new GuildDonationCommandInputData { GuildId = _guild.Id, IsTen = true, Price = _donate10Price });  //new donation command
					
					Context.MultiplayerContext.GuildDonationModel.AddDonation(GameContext.PlayerModelReadOnly.GetPlayerId(), _donate10Price.Amount);
					Draw(); //redraw
				}
				else
				{
					Donate10Button.ShowNegativeResponse(Color.red, "Not enough resources...");
				}
			}
		}
	}
}
