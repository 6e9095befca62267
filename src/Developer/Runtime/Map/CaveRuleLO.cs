/*
 * Decodes cave rule rows from a binary stream into a static table keyed by Int32 id. Each row
 * holds seven numeric fields, three string lists of model names, two more ints, a reward list
 * decoded by RewardLo.ParseData and a map name, read strictly in that order. Lists with a count of
 * zero or less are stored as null, and an empty map name becomes null. Parse adds to the table,
 * and Get serves rows from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Items;
using jsonDataLo;

namespace Map
{
    public class CaveRuleLO
    {
        public static readonly String urlKey = "Map_CaveRuleLO";
        public int id { get; private set; }
        public int EnemyLevel { get; private set; }
        public int BossLevel { get; private set; }
        public float Distance { get; private set; }
        public int EventAmount { get; private set; }
        public int EnemyAmount { get; private set; }
        public int BossAmount { get; private set; }
        public List<String> BoxModel { get; private set; }
        public List<String> EnemyModels { get; private set; }
        public List<String> BossModels { get; private set; }
        public int BoxAmount { get; private set; }
        public int BoxReward { get; private set; }
        public List<RewardLo> PassReward { get; private set; }
        public String Map { get; private set; }

        public static CaveRuleLO ParseData(BinaryReader br)
        {
            CaveRuleLO ret = new CaveRuleLO();
            ret.id = br.ReadInt32();
            ret.EnemyLevel = br.ReadInt32();
            ret.BossLevel = br.ReadInt32();
            // Distance is the only float read directly in the row, taking 4 bytes between two
            // groups of Int32 fields.
            ret.Distance = br.ReadSingle();
            ret.EventAmount = br.ReadInt32();
            ret.EnemyAmount = br.ReadInt32();
            ret.BossAmount = br.ReadInt32();
            // A count of 2 followed by two strings gives a two-item list. A count of 0 leaves
            // BoxModel null and reads nothing more for it.
            List<String> BoxModelsTemp = null;
            int BoxModelsLength = br.ReadInt32();
            if (BoxModelsLength > 0)
            {
                BoxModelsTemp = new List<String>();
                for (int idx = 0; idx < BoxModelsLength; ++idx)
                {
                    // Model names are kept as read, so an empty entry stays "" and is not turned
                    // into null.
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
            // BoxAmount and BoxReward come after all three model lists, so where they sit in the
            // stream depends on those lists' lengths.
            ret.BoxAmount = br.ReadInt32();
            ret.BoxReward = br.ReadInt32();
            List<RewardLo> PassRewardTemp = null;
            int PassRewardLength = br.ReadInt32();
            if (PassRewardLength > 0)
            {
                PassRewardTemp = new List<RewardLo>();
                for (int idx = 0; idx < PassRewardLength; ++idx)
                {
                    // Each reward is decoded in place, so RewardLo.ParseData decides how many
                    // bytes it takes, and the map name is read right after the last reward.
                    PassRewardTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.PassReward = PassRewardTemp;
            ret.Map = br.ReadString();
            if (String.IsNullOrEmpty(ret.Map))
            {
                ret.Map = null;
            }
            return ret;
        }

        public static Dictionary<int, CaveRuleLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, CaveRuleLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                CaveRuleLO data = ParseData(br);
                // A duplicate id throws ArgumentException, and the rows added before it stay in
                // the table.
                Dictionary.Add(data.id, data);
            }
        }
        public static CaveRuleLO Get(int id)
        {
            CaveRuleLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the shared table itself, or null before Parse has run.
        /// </summary>
        public static Dictionary<int, CaveRuleLO> Get()
        {
            return Dictionary;
        }
    }
}
