/*
 * Server-side fight calculator contract that takes a game context, logger and single-stage fight
 * behaviour through setters, and offers Calculate, Update, an IsFinished flag and a string result.
 */
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Server
{
    public interface IServerFightCalculator
    {
        void Calculate();
        string GetResult();
        void SetGameContext(IGameContext gameContext);
        void SetLogger(ServerLogger logger);
        bool IsFinished { get; }
        void SetFightBehaviour(SingleStageFightBehaviour fightBehaviour);
        void Update();
    }
}
