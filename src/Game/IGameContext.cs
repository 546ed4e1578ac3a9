/*
 * Central accessor for the game's models: most are exposed as read-only interfaces and a few as
 * concrete classes, next to the event aggregator, command processor, device store and settings;
 * GetSessionModel is its only method and looks up a session model by a string id.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.GameSettings;

namespace DalleMex.Game
{
	public interface IGameContext
	{
		IPlayerModel PlayerModelReadOnly { get; }
		ITutorialModel TutorialModelReadOnly { get; }
		IHeroModel HeroModelReadOnly { get; }
		IItemModel ItemModelReadOnly { get; }
		ICurrencyModel CurrencyModelReadOnly { get; }
		IPriceModel PriceModelReadOnly { get; }
		IRewardsModel RewardsModelReadOnly { get; }
		ICampaignModel CampaignModelReadOnly { get; }
		IDungeonModel DungeonModelReadOnly { get; }
		ITowerModel TowerModelReadOnly { get; }
		IShardModel ShardModelReadOnly { get; }
		IWeaponModel WeaponModelReadOnly { get; }

		DefinitionsModel DefinitionsModel { get; }

		IGachasModel GachasModelReadOnly { get; }
		IOffersModel OffersModelReadOnly { get; }
		IMarketsModel MarketsModelReadOnly { get; }
		INotificationModel NotificationModelReadOnly { get; }

		IConversationsModel ConversationsModelReadOnly { get; }

		IAppMailsModel AppMailsModelReadOnly { get; }

		IPlayerIconsModel PlayerIconsModelReadOnly { get; }

		IPlayerStatsModel PlayerStatsModelReadOnly { get; }

		IFriendsModel FriendsModelReadOnly { get; }
		IFriendRequestModel FriendRequestModelReadOnly { get; }
		
		EventAggregator EventAggregator { get; }

		/// <summary>
		/// Typed on the concrete GameContext rather than on this interface.
		/// </summary>
		CommandProcessor<GameContext> CommandProcessor { get; }

		IModelsDeviceStore ModelsDeviceStore { get; }

		ISessionModel GetSessionModel(string idModel);

		/// <summary>
		/// Written in qualified form because plain GameSettings, looked up from DalleMex.Game,
		/// binds to the DalleMex.GameSettings namespace before it reaches any type.
		/// </summary>
		GameSettings.GameSettings GameSettings { get; }

		ProductsModel ProductsModel { get; }
	}
}
