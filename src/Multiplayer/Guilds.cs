/*
 * Holds a list of guild summaries that Load rebuilds from backend records. GuildData also has
 * emblem and join fields, and IsEmpty treats an Id of 0 as no guild.
 */
using DalleMex.CatsApplication;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public class GuildEmblemData
    {
        public int SymbolId;
        public int BorderId;
        public int BackgroundId;
    }

    public class GuildData
    {
        public int Id;
        public string Name;
        public string Description;
        public int Level;
        public int MembersCount;
        public GuildEmblemData Emblem;
        public int JoinPolicy;
        public int JoinRequirement;
        public int RequirementLevel;
        public int RequirementPower;
        public bool IsEmpty => Id == 0;
    }
    
    public class GuildsData
    {
        public List<GuildData> Guilds;

        public GuildsData()
        {
            Guilds = new List<GuildData>();
        }
    }

    public class GuildsModel : PixelModel<MultiplayerContext>
    {
        private GuildsData _data;

        public GuildsModel()
        {
            _data = new GuildsData();
        }

        public void Load(List<GuildBackendData> list)
        {
            _data.Guilds.Clear();

            foreach (GuildBackendData guild in list)
            {
                // Only id, name, description, level and member count are copied. For guilds loaded
                // here, Emblem stays null and the join and requirement fields stay at 0.
                _data.Guilds.Add(new GuildData()
                {
                    Id = guild.id,
                    Name = guild.name,
                    Description = guild.description,
                    Level = guild.level,
                    MembersCount = guild.members_count,
                });
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers alter the model.
        /// </summary>
        public List<GuildData> GetGuilds()
        {
            return _data.Guilds;
        }
    }
}
