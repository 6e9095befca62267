/*
 * Decodes explore rule rows from a binary stream into a static table keyed by Int32 id. Each row
 * starts with the same fields, in the same order, as a cave rule row: seven numbers, three
 * model-name lists, two ints, a reward list and a map name. Five more Int32 values follow. Model
 * and reward lists with a count of zero or less are null, not empty. Parse may be called
 * repeatedly and adds to one table, and Get returns null until it has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Items;
using jsonDataLo;

namespace Map
{
    public class ExploreRuleLO
    {
        public static readonly String urlKey = "Map_ExploreRuleLO";
        /// <summary>ID</summary>
        public int id { get; private set; }
        /// <summary>怪物等级</summary>
        public int EnemyLevel { get; private set; }
        /// <summary>首领等级</summary>
        public int BossLevel { get; private set; }
        /// <summary>事件距离</summary>
        public float Distance { get; private set; }
        /// <summary>事件总数</summary>
        public int EventAmount { get; private set; }
        /// <summary>小怪数量</summary>
        public int EnemyAmount { get; private set; }
        /// <summary>首领数量</summary>
        public int BossAmount { get; private set; }
        /// <summary>箱子模型</summary>
        public List<String> BoxModel { get; private set; }
        /// <summary>小怪模型</summary>
        public List<String> EnemyModels { get; private set; }
        /// <summary>首领模型</summary>
        public List<String> BossModels { get; private set; }
        /// <summary>可开启箱子数量</summary>
        public int BoxAmount { get; private set; }
        /// <summary>迷雾宝箱遗物给予数量</summary>
        public int BoxReward { get; private set; }
        /// <summary>通关奖励</summary>
        public List<RewardLo> PassReward { get; private set; }
        /// <summary>使用地图</summary>
        public String Map { get; private set; }
        /// <summary>城镇等级</summary>
        public int Level { get; private set; }
        /// <summary>队伍人数上限</summary>
        public int TeamLimit { get; private set; }
        /// <summary>立即拆除花费金币</summary>
        public int DismantleCostGold { get; private set; }
        /// <summary>看视频拆除奖励研究点</summary>
        public int DismantleResearchReward { get; private set; }
        /// <summary>每日补给金币</summary>
        public int DailySupplyGold { get; private set; }

        /// <summary>
        /// Every field is read in declaration order with no tags or per-row lengths, so adding or
        /// moving a field changes how every following byte is read.
        /// </summary>
        public static ExploreRuleLO ParseData(BinaryReader br)
        {
            ExploreRuleLO ret = new ExploreRuleLO();
            ret.id = br.ReadInt32();
            ret.EnemyLevel = br.ReadInt32();
            ret.BossLevel = br.ReadInt32();
            // Distance is read as a 4-byte float, the only float read directly in this method.
            ret.Distance = br.ReadSingle();
            ret.EventAmount = br.ReadInt32();
            ret.EnemyAmount = br.ReadInt32();
            ret.BossAmount = br.ReadInt32();
            // For each list, a count of 3 followed by three strings gives a three-item list. A
            // count of 0 leaves the property null, with no string data after it.
            List<String> BoxModelsTemp = null;
            int BoxModelsLength = br.ReadInt32();
            if (BoxModelsLength > 0)
            {
                BoxModelsTemp = new List<String>();
                for (int idx = 0; idx < BoxModelsLength; ++idx)
                {
                    BoxModelsTemp.Add(br.ReadString());
                }
            }
            ret.BoxModel = BoxModelsTemp;
            List<String> EnemyModelsTemp = null;
            int EnemyModelsLength = br.ReadInt32();
            if (EnemyModelsLength > 0)
            {
                EnemyModelsTemp = new List<String>();
                for (int idx = 0; idx < EnemyModelsLength; ++idx)
                {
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
            ret.BoxAmount = br.ReadInt32();
            ret.BoxReward = br.ReadInt32();
            List<RewardLo> PassRewardTemp = null;
            int PassRewardLength = br.ReadInt32();
            if (PassRewardLength > 0)
            {
                PassRewardTemp = new List<RewardLo>();
                for (int idx = 0; idx < PassRewardLength; ++idx)
                {
                    // Each reward is decoded in place by RewardLo.ParseData, which decides how
                    // many bytes are taken before the map name.
                    PassRewardTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.PassReward = PassRewardTemp;
            ret.Map = br.ReadString();
            // An empty map name becomes null, but model names and rewards get no such treatment.
            if (String.IsNullOrEmpty(ret.Map))
            {
                ret.Map = null;
            }
            // These five Int32 values follow the map name, take 20 bytes in all, and end the row.
            ret.Level = br.ReadInt32();
            ret.TeamLimit = br.ReadInt32();
            ret.DismantleCostGold = br.ReadInt32();
            ret.DismantleResearchReward = br.ReadInt32();
            ret.DailySupplyGold = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, ExploreRuleLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ExploreRuleLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ExploreRuleLO data = ParseData(br);
                // A repeated id throws ArgumentException, and the rows added earlier in the same
                // call remain in the table.
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// Returns null both before Parse and for an id not in the table, so a null result alone
        /// does not tell which case occurred.
        /// </summary>
        public static ExploreRuleLO Get(int id)
        {
            ExploreRuleLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the table object itself, not a copy.
        /// </summary>
        public static Dictionary<int, ExploreRuleLO> Get()
        {
            return Dictionary;
        }
    }
}
