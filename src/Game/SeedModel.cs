/*
 * Keeps random seeds keyed by seed type and type id, stored in a SeedSessionModel registered under
 * "seeds" with a SeedsEnvelope for saving. GetSeed returns a stored seed, or else derives a
 * starting seed from the player id. SetSeed updates the matching entry or adds a new one.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class SeedModel : GameModel
    {
        private readonly SeedSessionModel _seedSessionModel;

        public SeedModel(GameContext gameContext) : base(gameContext)
        {
            _progressModelEnvelope = new SeedsEnvelope();
            _gameContext.RegisterEnvelope(SeedsEnvelope.Id, typeof(SeedsEnvelope));
            _seedSessionModel = new SeedSessionModel();
            gameContext.RegisterSessionModel(SeedsEnvelope.Id, _seedSessionModel);
        }

        /// <summary>
        /// Example: player id 7, typeId 0 raised to 1, initialSeed value 3 and maxSeed 10 give 7 %
        /// 10 = 7, then 7 * 3 = 21 and 21 % 10 = 1; a player id of 0 is treated as 1, and the long
        /// arithmetic keeps playerId * typeId from overflowing.
        /// </summary>
        private int GetStartSeed(SeedType initialSeed, int maxSeed, int typeId = 0)
        {
            int playerId = _gameContext.PlayerModel.GetPlayerId();
            // The raise to 1 holds only inside the formula; stored entries are still matched on
            // the caller's typeId.
            typeId = Math.Max(typeId, 1);

            int intInitialSeed = (int) initialSeed;

            if (playerId == 0)
            {
                playerId = 1;
            }

            int startSeed = (int) ((((long) playerId * typeId) % maxSeed) * intInitialSeed % maxSeed);
            return startSeed;
        }

        public int GetSeed(SeedType seedType, int maxSeed, int typeId = 0)
        {
            List<SeedSessionData> seeds = _seedSessionModel.GetSeeds();

            foreach (var VARIABLE in seeds)
            {
                // Seed types are compared as lowercase enum names, the same form SetSeed writes.
                if (VARIABLE.Type == seedType.ToString().ToLower() && VARIABLE.TypeId == typeId)
                {
                    return VARIABLE.Seed;
                }
            }

            return GetStartSeed(seedType, maxSeed, typeId);
        }

        public void SetSeed(SeedType seedType, int typeId, int value)
        {
            List<SeedSessionData> seeds = _seedSessionModel.GetSeeds();

            foreach (var VARIABLE in seeds)
            {
                if (VARIABLE.Type == seedType.ToString().ToLower() && VARIABLE.TypeId == typeId)
                {
                    VARIABLE.Seed = value;
                    return;
                }
            }
            
            // When no entry matches, one is appended, so each type and typeId pair has a single
            // entry as long as only SetSeed adds them.
            seeds.Add(new SeedSessionData() {Type = seedType.ToString().ToLower(), TypeId = typeId, Seed = value});
        }
    }
}
