/*
 * Decodes wild enemy rule rows from a binary stream into a static table keyed by Int32 id. Each
 * row holds seven Int32 fields, then enemy and boss model-name lists, then enemy and boss reward
 * lists decoded by RewardLo.ParseData, in that order. Every list whose count is zero or less is
 * stored as null. Parse fills the table and adds to it on repeat calls. Get looks rows up and
 * returns null before loading or for an unknown id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Items;
using jsonDataLo;

namespace Map
{
    public class WildEnemyRuleLO
    {
        public static readonly String urlKey = "Map_WildEnemyRuleLO";
        /// <summary>ID</summary>
        public int id { get; private set; }
        /// <summary>怪物等级</summary>
        public int EnemyLevel { get; private set; }
        /// <summary>首领等级</summary>
        public int BossLevel { get; private set; }
        /// <summary>进入战斗后波数</summary>
        public int WaveLimit { get; private set; }
        /// <summary>小怪数量</summary>
        public int EnemyAmount { get; private set; }
        /// <summary>首领数量</summary>
        public int BossAmount { get; private set; }
        /// <summary>刷新时间</summary>
        public int RefreshTime { get; private set; }
        /// <summary>小怪模型</summary>
        public List<String> EnemyModels { get; private set; }
        /// <summary>首领模型</summary>
        public List<String> BossModels { get; private set; }
        /// <summary>小怪奖励</summary>
        public List<RewardLo> EnemyReward { get; private set; }
        /// <summary>首领奖励</summary>
        public List<RewardLo> BossReward { get; private set; }

        /// <summary>
        /// Unlike the explore and cave rows, this row has no float field and no map name, and its
        /// seven leading fields take 28 bytes.
        /// </summary>
        public static WildEnemyRuleLO ParseData(BinaryReader br)
        {
            WildEnemyRuleLO ret = new WildEnemyRuleLO();
            ret.id = br.ReadInt32();
            ret.EnemyLevel = br.ReadInt32();
            ret.BossLevel = br.ReadInt32();
            ret.WaveLimit = br.ReadInt32();
            ret.EnemyAmount = br.ReadInt32();
            ret.BossAmount = br.ReadInt32();
            // RefreshTime is read as an Int32, not a float.
            ret.RefreshTime = br.ReadInt32();
            List<String> EnemyModelsTemp = null;
            int EnemyModelsLength = br.ReadInt32();
            if (EnemyModelsLength > 0)
            {
                EnemyModelsTemp = new List<String>();
                for (int idx = 0; idx < EnemyModelsLength; ++idx)
                {
                    // Model names are kept as read, so an empty entry stays "".
                    EnemyModelsTemp.Add(br.ReadString());
                }
            }
            ret.EnemyModels = EnemyModelsTemp;
            List<String> BossModelsTemp = null;
            int BossModelsLength = br.ReadInt32();
            if (BossModelsLength > 0)
            {
                BossModelsTemp = new List<String>();
                for (int idx = 0; idx < BossModelsLength; ++idx)
                {
                    BossModelsTemp.Add(br.ReadString());
                }
            }
            ret.BossModels = BossModelsTemp;
            // Enemy rewards come before boss rewards, and both are read in place. A reward that
            // takes the wrong number of bytes therefore misaligns the boss list and every later
            // row.
            List<RewardLo> EnemyRewardTemp = null;
            int EnemyRewardLength = br.ReadInt32();
            if (EnemyRewardLength > 0)
            {
                EnemyRewardTemp = new List<RewardLo>();
                for (int idx = 0; idx < EnemyRewardLength; ++idx)
                {
                    EnemyRewardTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.EnemyReward = EnemyRewardTemp;
            List<RewardLo> BossRewardTemp = null;
            int BossRewardLength = br.ReadInt32();
            if (BossRewardLength > 0)
            {
                BossRewardTemp = new List<RewardLo>();
                for (int idx = 0; idx < BossRewardLength; ++idx)
                {
                    // After the last boss reward, the reader stands at the next row's id.
                    BossRewardTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.BossReward = BossRewardTemp;
            return ret;
        }

        public static Dictionary<int, WildEnemyRuleLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, WildEnemyRuleLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                WildEnemyRuleLO data = ParseData(br);
                // A repeated id throws ArgumentException and stops the load. The table is never
                // cleared between calls.
                Dictionary.Add(data.id, data);
            }
        }
        public static WildEnemyRuleLO Get(int id)
        {
            WildEnemyRuleLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the live table, or null before Parse.
        /// </summary>
        public static Dictionary<int, WildEnemyRuleLO> Get()
        {
            return Dictionary;
        }
    }
}
