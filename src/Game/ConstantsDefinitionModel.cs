/*
 * Holds the game's tuning constants, loaded from definition data. ConstantsDefData carries the
 * list of Constants rows, ConstantDefModel looks up the row with id "constants" and caches it, and
 * Constants.Parse publishes a parsed row through the static Instance property. Code that reads
 * Constants.Instance gets null until Parse has run on some row.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class ConstantDefModel : DefModel<ConstantsDefData, Constants>
    {
        private Constants _constants;

        /// <summary>
        /// Caches the lookup of the row with id "constants" on first access. If the lookup returns
        /// null, nothing is cached and each later access looks it up again.
        /// </summary>
        public Constants Constants => _constants ?? (_constants = GetDefinition("constants"));
    }

    [Serializable]
    public class Constants : Definition, IDefItem
    {
        /// <summary>
        /// Only Parse assigns this, so when several rows are parsed, Instance returns the row
        /// parsed last.
        /// </summary>
        public static Constants Instance { get; private set; }

        /// <summary>
        /// Text key returned by Id; def_id is the numeric key returned by DefId.
        /// </summary>
        public string id;
        public int def_id;
        public float fight_delta_time;
        public float fight_fade_in_duration;
        public float fight_wave_start_delay;
        public float fight_fade_out_duration;
        public float fight_end_last_skill_delay;
        public float fight_end_delay;
        public float fight_won_delay;
        public float fight_lost_delay;
        public float wave_won_delay;
        public float wave_lost_delay;
        public float stage_won_delay;
        public float stage_lost_delay;
        public float fight_wave_hp_regen;
        public float start_basic_attack;
        public int fight_unit_spawn_offset;
        public int fight_squad_unit_offset_x;
        public int fight_squad_offset;
        public float fight_hp_bar_offset_y;
        public float fight_offset_y_global;

        public float fight_run_delay;
        public float fight_projectile_impact_pool_delay;
        public float fight_effect_pool_delay;

        public float stage_walk_coef;

        public int pixel_to_logical;
        public int unity_to_pixel;

        public int flying_ui_text_offset_y;
        public float flying_ui_text_duration;
        public int flying_ui_text_position_y;

        public float double_tap_text_delay;
        public float double_tap_confirm_duration;

        public float flying_text_offset_y;
        public float flying_text_duration;

        public long basic_attack_energy_gain;
        public long getting_hit_energy_gain;
        public long starting_energy;

        public int player_name_change_cost;

        public string new_player_avatar;

        public float star_coef;
        public float raw_prestige_to_prestige_coef;

        public int min_stage_to_reset;
        public int max_stat_score;

        /// <summary>
        /// The price of a campaign reset, split into a type, an id and an amount, the same shape as
        /// the price fields of OfferDefData.
        /// </summary>
        public string reset_campaign_price_type;
	    public string reset_campaign_price_id;
	    public long reset_campaign_price_amount;
	    public int campaign_reset_cooldown;

        public int campaign_loot_cooldown;

        public int dungeon_loot_cooldown;

        public int max_weapons_capacity;
        public int max_heroes_capacity;
        public int heroes_upgrade_amount;
        public int weapons_upgrade_amount;
        public int max_hero_level;
        public int max_weapon_level;
        
        public double offer_exponent_gold;
        public double offer_exponent_hs;
        public double offer_exponent_prestige;
        
        public Constants() : base()
        {
        }

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
            // Nothing else in this class assigns Instance, so the global stays unset until the
            // definitions are parsed.
            Instance = this;
        }
    }

    [Serializable]
    public struct ConstantsDefData : DefData<Constants>
    {
        public List<Constants> Constants;

        /// <summary>
        /// The Data property and the Constants field are the same list; the setter replaces the
        /// field, so reads through either name see the new list.
        /// </summary>
        public List<Constants> Data
        {
            get { return Constants; }
            set { Constants = value; }
        }
    }

    
}
