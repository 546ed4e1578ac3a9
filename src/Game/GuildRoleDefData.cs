/*
 * Guild role definitions, each a set of permission flags for one role, plus the serializable table
 * that holds them.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GuildRoleDefData : Definition, IDefItem
    {
        public int def_id;
        public string role;
        public bool can_edit_description;
        public bool can_send_mails;
        public bool can_edit_emblem;
        public bool can_edit_language;
        public bool can_edit_join_policy;
        public bool can_promote_officials;
        public bool can_kick_members;
        public bool can_kick_officials;
        public bool can_promote_co_leaders;
        public bool can_kick_co_leaders;

        /// <summary>
        /// The role text itself is the string Id, so a lookup by Id needs the exact role name.
        /// DefId comes from def_id.
        /// </summary>
        public string Id => role;
        public int DefId => def_id;
        public void Parse() { }
    }

    [Serializable]
    public struct GuildRolesDefData : DefData<GuildRoleDefData>
    {
        public List<GuildRoleDefData> GuildRoles;

        public List<GuildRoleDefData> Data
        {
            get { return GuildRoles; }
            set { GuildRoles = value; }
        }
    }
}
