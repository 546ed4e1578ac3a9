/*
 * Holds the player's own guild as one GuildData instance, which UpdateGuild overwrites field by
 * field and then announces with GuildChangedEvent.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Multiplayer
{
    public class MyGuildModel : PixelModel<MultiplayerContext>
    {
        /// <summary>
        /// Created once with its emblem, so UpdateGuild can write emblem ids directly, and
        /// GetMyGuild always returns this same object.
        /// </summary>
        private readonly GuildData _guilData;

        public MyGuildModel()
        {
            _guilData = new GuildData();
            _guilData.Emblem = new GuildEmblemData();
        }

        public void UpdateGuild(
            int guildId,
            string guildName,
            string description,
            int level,
            int emblemSymbolId,
            int emblemBorderId,
            int emblemBackgroundId,
            int joinPolicy,
            int joinRequirement,
            int requiremenetLevel,
            double requiremenetPower)
        {
            _guilData.Id = guildId;
            _guilData.Name = guildName;
            _guilData.Description = description;
            _guilData.Level = level;
            _guilData.Emblem.BackgroundId = emblemBackgroundId;
            _guilData.Emblem.BorderId = emblemBorderId;
            _guilData.Emblem.SymbolId = emblemSymbolId;
            _guilData.JoinPolicy = joinPolicy;
            _guilData.JoinRequirement = joinRequirement;
            _guilData.RequirementLevel = requiremenetLevel;
            // The double power value is cast to int, dropping the fraction: 1500.75 becomes 1500.
            _guilData.RequirementPower = (int)requiremenetPower;

            // The event carries the shared instance, not a snapshot, so a handler that keeps it
            // will see later updates.
            Context.EventAggregator.Trigger(
                new GuildChangedEvent
                {
                    Guild = _guilData
                });
        }

        public GuildData GetMyGuild()
        {
            return _guilData;
        }

        public struct GuildChangedEvent : IEvent
        {
            public GuildData Guild;
        }
    }
}
