/*
 * Keeps the player's profile and turns collected experience into levels. LoadSessionData must run
 * before any getter or setter, because it builds the PlayerData wrapper around the session model's
 * data, bumps the session counter and starts listening for currency changes. Each XP addition then
 * spends as much XP as the level definitions allow, one level at a time, granting that level's
 * reward and raising a level-up event for each step.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;

namespace DalleMex.Game
{
public class PlayerModel : GameModel, IPlayerModel
{
    public struct OnPlayerLevelUpEvent : IEvent
    {
        public int NewLevel;
        public Reward Reward;
    }

    public struct PlayerIconChangedEvent : IEvent
    {
        public int AvatarIconId;
    }

    public const GameCurrency LevelCurrency = GameCurrency.Xp;
    private readonly PlayerSessionModel _playerSessionModel;
    private PlayerData _playerData;

    public PlayerModel(GameContext gameContext) : base(gameContext)
    {
        _progressModelEnvelope = new PlayerEnvelope();
        gameContext.RegisterEnvelope("player", typeof(PlayerEnvelope));

        _playerSessionModel = new PlayerSessionModel();
        gameContext.RegisterSessionModel("player", _playerSessionModel);
    }

    public override void LoadSessionData()
    {
        _playerData = new PlayerData();
        var playerSessionData = _playerSessionModel.GetData();
        _playerData.Session = playerSessionData;
        // Counts this load as one more session; the increment writes into the session model's own
        // instance, so it is part of what that model exports.
        playerSessionData.SessionCount++;

        EventAggregator.Register<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChangedEvent);
    }

    private void OnCurrencyChangedEvent(CurrencyModel.OnCurrencyChangedEvent evt)
    {
        // Only additions of the XP currency can raise the level; other currencies and events whose
        // Added flag is false are ignored.
        if (evt.CurrencyData.CurrencyId() == LevelCurrency &&
            evt.Added)
        {
            TryLevelUp();
        }
    }

    private void TryLevelUp()
    {
        // Repeats while a next-level definition exists and enough XP is held, so one large gain
        // can add several levels. With 250 XP, level 2 costing 100 and level 3 costing 120, the
        // loop pays 100 (150 left), then 120 (30 left), and stops at level 3 if level 4 costs more
        // than 30.
        while (true)
        {
            PlayerLevelDefData playerLevelData = _gameContext.DefinitionsModel.PlayerLevelDefModel.GetDefinition(_playerData.Session.Level + 1);
            if (playerLevelData != null)
            {
                if (_gameContext.CurrencyModel.GetCurrencyAmount(LevelCurrency) >= playerLevelData.xp)
                {
                    // Each level's cost is deducted from the XP held, so the amount left counts
                    // toward the following level.
                    _gameContext.CurrencyModel.CurrencyAdd((int) LevelCurrency, -playerLevelData.xp);
                    _playerData.Session.Level++;

                    Reward reward = new Reward()
                    {
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(playerLevelData.reward_type.ToEnum<RewardType>(), playerLevelData.reward_id),
                        Amount = playerLevelData.reward_amount,
                        RewardType = playerLevelData.reward_type.ToEnum<RewardType>()
                    };

                    _gameContext.RewardsModel.Add(reward);

                    EventAggregator.Trigger(new OnPlayerLevelUpEvent()
                    {
                        NewLevel = _playerData.Session.Level,
                        Reward = reward
                    });
                    continue;
                }
            }

            break;
        }
    }

    public int GetLevel()
    {
        return _playerData.Session.Level;
    }

    public void SetLevel(int value)
    {
        _playerData.Session.Level = value;
    }

    public long GetMaxXp()
    {
        // Returns the XP needed for the next level, or 0 when no definition for that level exists.
        PlayerLevelDefData playerLevelData = _gameContext.DefinitionsModel.PlayerLevelDefModel.GetDefinition(_playerData.Session.Level + 1, false);
        return playerLevelData?.xp ?? 0;
    }

    public int GetAvatarId()
    {
        return _playerData.Session.AvatarId;
    }

    public void SetAvatarId(int avatarId)
    {
        _playerData.Session.AvatarId = avatarId;
        EventAggregator.Trigger(new PlayerIconChangedEvent()
        {
            AvatarIconId = avatarId
        });
    }

    public string GetName()
    {
        return _playerData.Session.Name;
    }

    public void SetName(string name)
    {
        _playerData.Session.Name = name;
    }

    public int GetSessionCount()
    {
        return _playerData.Session.SessionCount;
    }

    public void SetPlayerId(int id)
    {
        _playerData.Session.Id = id;
    }

    public int GetPlayerId()
    {
        return _playerData.Session.Id;
    }

    public void ResetSessionCount()
    {
        _playerData.Session.SessionCount = 0;
    }

    public void SetStartId(int defId)
    {
        _playerData.Session.StartId = defId;
    }

    public int GetStartId()
    {
        return _playerData.Session.StartId;
    }

    /// <summary>
    /// Only StartId is cleared; level, name, avatar and session count keep their values.
    /// </summary>
    public void Reset()
    {
        _playerData.Session.StartId = 0;
    }
}
}
