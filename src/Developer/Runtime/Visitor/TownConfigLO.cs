/*
 * Loads town definitions from a binary stream into a static table keyed by id. ParseData reads one
 * long record: a name, levels and prerequisites, a texture, a TownDirType parsed from its name, a
 * float distance, three counts, three counted string lists of model names, box settings, a counted
 * RewardLo list, a map name and a description. Parse reads a record count and calls ParseData for
 * each record, and the Get overloads read the shared Dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using jsonDataLo;

namespace Visitor
{
    public class TownConfigLO
    {
        public static readonly String urlKey = "Visitor_TownConfigLO";
        public int id { get; private set; }
        /// <summary>
        /// Name and Desc keep their raw strings; their getters pass them through LaMgr.GetLa on
        /// each read.
        /// </summary>
        private String m_Name;
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public int Level { get; private set; }
        public int NeedTown { get; private set; }
        public String Texture { get; private set; }
        public TownDirType Direction { get; private set; }
        public int EnemyLevel { get; private set; }
        public float Distance { get; private set; }
        public int EventAmount { get; private set; }
        public int EnemyAmount { get; private set; }
        public int BossAmount { get; private set; }
        /// <summary>
        /// BoxModel, EnemyModels and BossModels are each null, not empty, when their stored count
        /// is zero or less.
        /// </summary>
        public List<String> BoxModel { get; private set; }
        public List<String> EnemyModels { get; private set; }
        public List<String> BossModels { get; private set; }
        public int BoxAmount { get; private set; }
        public int BoxReward { get; private set; }
        /// <summary>
        /// PassReward is null when its stored count is zero or less.
        /// </summary>
        public List<RewardLo> PassReward { get; private set; }
        public String Map { get; private set; }
        private String m_Desc;
        public String Desc
        {
            get { return LaMgr.GetLa(m_Desc); }
            private set { m_Desc = value; }
        }

        public static TownConfigLO ParseData(BinaryReader br)
        {
            TownConfigLO ret = new TownConfigLO();
            ret.id = br.ReadInt32();
            // Name is stored as read, so an empty value is kept rather than turned into null.
            ret.Name = br.ReadString();
            ret.Level = br.ReadInt32();
            ret.NeedTown = br.ReadInt32();
            ret.Texture = br.ReadString();
            if (String.IsNullOrEmpty(ret.Texture))
            {
                ret.Texture = null;
            }
            // An unknown direction name throws ArgumentException and ends the whole Parse.
            ret.Direction = (TownDirType)Enum.Parse(typeof(TownDirType), br.ReadString());
            ret.EnemyLevel = br.ReadInt32();
            // Distance is a 4-byte single float.
            ret.Distance = br.ReadSingle();
            ret.EventAmount = br.ReadInt32();
            ret.EnemyAmount = br.ReadInt32();
            ret.BossAmount = br.ReadInt32();
            List<String> BoxModelTemp = null;
            // Example: a length of 2 reads two length-prefixed strings back to back, and then the
            // EnemyModels length prefix follows.
            int BoxModelLength = br.ReadInt32();
            if (BoxModelLength > 0)
            {
                BoxModelTemp = new List<String>();
                for (int idx = 0; idx < BoxModelLength; ++idx)
                {
                    BoxModelTemp.Add(br.ReadString());
                }
            }
            ret.BoxModel = BoxModelTemp;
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
            // The two box integers come after the three model lists, not next to BoxModel.
            ret.BoxAmount = br.ReadInt32();
            ret.BoxReward = br.ReadInt32();
            // Each reward record is read by RewardLo.ParseData, which decides how many bytes it
            // consumes.
            List<RewardLo> PassRewardTemp = null;
            int PassRewardLength = br.ReadInt32();
            if (PassRewardLength > 0)
            {
                PassRewardTemp = new List<RewardLo>();
                for (int idx = 0; idx < PassRewardLength; ++idx)
                {
                    PassRewardTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.PassReward = PassRewardTemp;
            // An empty map name becomes null.
            ret.Map = br.ReadString();
            if (String.IsNullOrEmpty(ret.Map))
            {
                ret.Map = null;
            }
            // Desc closes the record, so the next record starts right after it.
            ret.Desc = br.ReadString();
            return ret;
        }

        public static Dictionary<int, TownConfigLO> Dictionary { get; private set; }
        /// <summary>
        /// The dictionary is created on the first call and kept, so later calls add to it and a
        /// repeated id makes Add throw.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, TownConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                TownConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// Returns null when no table has been parsed yet or the id is absent.
        /// </summary>
        public static TownConfigLO Get(int id)
        {
            TownConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the live dictionary, not a copy, or null before Parse has run.
        /// </summary>
        public static Dictionary<int, TownConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
