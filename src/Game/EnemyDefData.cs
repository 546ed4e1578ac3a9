/*
 * Holds one enemy definition's raw comma-separated columns and turns them into typed data. Parse
 * splits the wave weights and background ids, checking the weight count against the enemy list.
 * The Rewards and OneTimeRewards getters parse the reward columns lazily, and whichever is read
 * first fills both lists. Reward parsing resolves each reward name to a definition id through the
 * RewardsModel that OnStart stores, so OnStart has to run before either getter is first read.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using Shared.Utils;
using Random = UnityEngine.Random;

namespace DalleMex.Game {
    [System.Serializable]
    public class EnemyDefData : Definition, IDefItem {

        public string id;
        public int def_id;
        public string fights_offsets_id = string.Empty;
        public string wave_weights = string.Empty;
        /// <summary>
        /// Comma-separated enemy entries; Parse uses only their count, to check that WaveWeights
        /// has one weight per enemy.
        /// </summary>
        public string enemies = string.Empty;
        public int enemy_level;
        public double cummulative_enemy_hp;
        public double cummulative_enemy_dps;
        public double cummulative_enemy_armor;
        public string backgrounds = string.Empty;

        public string currency_1 = string.Empty;
        public string currency_2 = string.Empty;
        public string currency_3 = string.Empty;
        public string currency_4 = string.Empty;
        public int currency_1_amount = 0;
        public int currency_2_amount = 0;
        public int currency_3_amount = 0;
        public int currency_4_amount = 0;

        public int chance_for_rewards;

        /// <summary>
        /// Parallel comma-separated columns: entries at the same index across rewards,
        /// rewards_type, rewards_amount, rewards_weight and rewards_level describe one weighted
        /// reward.
        /// </summary>
        public string rewards = string.Empty;
        public string rewards_type = string.Empty;
        public string rewards_amount = string.Empty;
        public string rewards_weight = string.Empty;
        public string rewards_level = string.Empty;

        /// <summary>
        /// Parallel columns like the weighted rewards above, but without a weight; each index
        /// describes one one-time reward.
        /// </summary>
        public string one_time_rewards = string.Empty;
        public string one_time_rewards_type = string.Empty;
        public string one_time_rewards_amount = string.Empty;
        public string one_time_rewards_level = string.Empty;

        /// <summary>
        /// Null until Parse runs; afterwards it holds one weight per enemy, or all zeros when the
        /// counts disagree.
        /// </summary>
        public float[] WaveWeights;
        
        /// <summary>
        /// Stays null until Rewards or OneTimeRewards is first read, and so doubles as the
        /// lazy-parse flag.
        /// </summary>
        private List<RewardWithWeight> _rewards;

        private List<RewardWithLevelRange> _oneTimeRewards;

        public string[] BackgroundIds;
        
        /// <summary>
        /// Set only by OnStart; ParseRewards calls it for every non-empty reward name.
        /// </summary>
        protected RewardsModel RewardsModel;

        public EnemyDefData() {
        }

        public string Id => id;

        public int DefId => def_id;

        /// <summary>
        /// The first read of either this or OneTimeRewards parses both lists, and later reads
        /// return the cached lists.
        /// </summary>
        public List<RewardWithWeight> Rewards
        {
            get
            {
                if (_rewards == null)
                {
                    ParseRewards();
                }
                return _rewards;
            }
        }

        public List<RewardWithLevelRange> OneTimeRewards
        {
            get
            {
                if (_oneTimeRewards == null)
                {
                    ParseRewards();
                }
                return _oneTimeRewards;
            }
        }
        
        public void Parse() {
            WaveWeights = ParseUtils.GetFloatArrayFromCommaString(wave_weights);
            
            // When the weights column yields no entries, the enemy count check is skipped and
            // WaveWeights stays empty.
            if 
                (WaveWeights.Length > 0) {
                // Example: wave_weights "0.5,0.5" with enemies "a,b,c" gives 2 weights for 3
                // enemies, so a warning is logged and WaveWeights becomes three zeros.
                int numEnemies = ParseUtils.GetArrayFromCommaString(enemies).Length;
                if (WaveWeights.Length != numEnemies) {
                    Log.Warning($"Campaign definition id: {id} has specified wrong number of weights!");
                    WaveWeights = new float[numEnemies];
                }
            }

            BackgroundIds = ParseUtils.GetArrayFromCommaString(backgrounds);
        }

        public void OnStart(GameContext gameContext)
        {
            this.RewardsModel = gameContext.RewardsModel; 
        }

        /// <summary>
        /// Reads "min" or "min-max". A single value leaves MaxLevel at 0 and raises a MinLevel of 0
        /// or less to 1, so "0" gives 1..0 and "5" gives 5..0. "3-7" gives 3..7 with no clamp.
        /// Non-numeric parts make int.Parse throw.
        /// </summary>
        protected LevelRange ParseLevelRange(string levelRangeString)
        {
            LevelRange levelRange = new LevelRange();
            
            List<string> split = new List<string>(levelRangeString.Split('-'));
            if (split.Count > 0)
            {
                var levelFrom = int.Parse(split[0]);
                if (split.Count == 1)
                {
                    levelRange.MinLevel = levelFrom > 0 ? levelFrom : 1;
                }
                else
                {
                    levelRange = new LevelRange
                    {
                        MinLevel = levelFrom,
                        MaxLevel = int.Parse(split[1])
                    };
                }
            }

            return levelRange;
        }
        
        /// <summary>
        /// Columns are index-aligned. An entry is kept only if its index exists in the type, amount
        /// and level columns, its name is non-empty, and RewardsModel resolves it to a non-zero id.
        /// Example: rewards "a,,b" with three types, amounts and levels yields at most two entries,
        /// because the empty middle name is skipped.
        /// </summary>
        private void ParseRewards()
        {
            // An empty column splits into a single empty string, so an empty rewards column
            // produces no entries rather than failing.
            List<string> rewardArray = new List<string>(rewards.Split(','));
            List<string> typeArray = new List<string>(rewards_type.Split(','));
            List<string> amountArray = new List<string>(rewards_amount.Split(','));
            List<string> weightArray = new List<string>(rewards_weight.Split(','));
            List<string> levelArray = new List<string>(rewards_level.Split(','));

            _rewards = new List<RewardWithWeight>();
            //Add weighted rewards
            for (int i = 0; i < rewardArray.Count; i++)
            {
                if (i < typeArray.Count && i < amountArray.Count && i < levelArray.Count && !string.IsNullOrEmpty(rewardArray[i]))
                {
                    RewardType rewardType = FightUtils.ToEnum<RewardType>(typeArray[i]);
                    int typeId = RewardsModel.GetRewardDefId(rewardType, rewardArray[i]);

                    // Entries whose id comes back as 0 are dropped without a warning.
                    if (typeId != 0)
                    {
                        Reward reward = new Reward { RewardType = rewardType, TypeId = typeId, Amount = int.Parse(amountArray[i]) };

                        // The weight column is not bounds-checked; a shorter weight list throws.
                        LevelRange levelRange = ParseLevelRange(levelArray[i]);
                        // The reward's own level is the lower bound of its range, and the full
                        // range is stored alongside it in LevelRange.
                        reward.Level = levelRange.MinLevel;

                        _rewards.Add(new RewardWithWeight
                        {
                            Reward = reward,
                            Weight = int.Parse(weightArray[i]), 
                            LevelRange = levelRange
                        });
                    }
                }
            }

            //Add one time rewards
            rewardArray = new List<string>(one_time_rewards.Split(','));
            typeArray = new List<string>(one_time_rewards_type.Split(','));
            amountArray = new List<string>(one_time_rewards_amount.Split(','));
            levelArray = new List<string>(one_time_rewards_level.Split(','));

            // Same rules as the weighted pass, minus the weight column.
            _oneTimeRewards = new List<RewardWithLevelRange>();
            for (int i = 0; i < rewardArray.Count; i++)
            {
                if (i < typeArray.Count && i < amountArray.Count && i < levelArray.Count && !string.IsNullOrEmpty(rewardArray[i]))
                {
                    RewardType rewardType = FightUtils.ToEnum<RewardType>(typeArray[i]);
                    int typeId = RewardsModel.GetRewardDefId(rewardType, rewardArray[i]);
                    
                    if (typeId != 0)
                    {
                        Reward reward = new Reward { RewardType = rewardType, TypeId = typeId, Amount = int.Parse(amountArray[i]) };

                        LevelRange levelRange = ParseLevelRange(levelArray[i]);
                        reward.Level = levelRange.MinLevel;
                        
                        _oneTimeRewards.Add(new RewardWithLevelRange
                        {
                            Reward = reward,
                            LevelRange = levelRange
                        });
                    }
                }
            }
        }
    }
}
