/*
 * Reads item definitions from a binary stream into a static table keyed by Int32 id, in a fixed
 * field order that must match the data exactly. Name and Desc are stored raw and passed through
 * LaMgr.GetLa each time they are read. The property bonus map is always created, while the
 * use-reward list is null when its count is zero or less. Reward entries are decoded by
 * RewardLo.ParseData, which must leave the reader at the start of the next field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using jsonDataLo;

namespace Items
{
    public class ItemConfigLO
    {
        public static readonly String urlKey = "Items_ItemConfigLO";
        /// <summary>ID</summary>
        public int id { get; private set; }
        /// <summary>名字</summary>
        private String m_Name;
        public String Name
        {
            // The raw key is kept even when empty; unlike fields in other tables, it is not turned
            // into null.
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        /// <summary>物品类型</summary>
        public ItemType Type { get; private set; }
        /// <summary>等级</summary>
        public int Level { get; private set; }
        /// <summary>使用等级</summary>
        public int UseLevel { get; private set; }
        /// <summary>品质</summary>
        public int Quality { get; private set; }
        /// <summary>皮肤</summary>
        public int Skin { get; private set; }
        /// <summary>属性增益</summary>
        public Dictionary<ActorProType, int> Pro { get; private set; }
        /// <summary>出售金额</summary>
        public int Price { get; private set; }
        /// <summary>使用时间</summary>
        public float Time { get; private set; }
        /// <summary>使用道具奖励</summary>
        public List<RewardLo> UseRewards { get; private set; }
        /// <summary>描述</summary>
        private String m_Desc;
        public String Desc
        {
            get { return LaMgr.GetLa(m_Desc); }
            private set { m_Desc = value; }
        }
        /// <summary>物品子类型</summary>
        public ItemMinorType MinorType { get; private set; }

        public static ItemConfigLO ParseData(BinaryReader br)
        {
            ItemConfigLO ret = new ItemConfigLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            ret.Type = (ItemType)Enum.Parse(typeof(ItemType), br.ReadString());
            ret.Level = br.ReadInt32();
            ret.UseLevel = br.ReadInt32();
            ret.Quality = br.ReadInt32();
            ret.Skin = br.ReadInt32();
            // Each entry is a property name followed by an Int32. A repeated name within one item
            // throws ArgumentException.
            Dictionary<ActorProType, int> ProTemp = new Dictionary<ActorProType, int>();
            int ProLength = br.ReadInt32();
            for (int idx = 0; idx < ProLength; ++idx)
            {
                ActorProType Pro_Key = (ActorProType)Enum.Parse(typeof(ActorProType), br.ReadString());
                ProTemp.Add(Pro_Key, br.ReadInt32());
            }
            ret.Pro = ProTemp;
            // Price and Time follow the bonus map directly, so a wrong map count shifts every
            // later field.
            ret.Price = br.ReadInt32();
            ret.Time = br.ReadSingle();
            List<RewardLo> UseRewardsTemp = null;
            int UseRewardsLength = br.ReadInt32();
            if (UseRewardsLength > 0)
            {
                UseRewardsTemp = new List<RewardLo>();
                for (int idx = 0; idx < UseRewardsLength; ++idx)
                {
                    // Each reward is read in place from the same stream, so the number of bytes it
                    // takes is set by RewardLo.ParseData.
                    UseRewardsTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.UseRewards = UseRewardsTemp;
            ret.Desc = br.ReadString();
            // MinorType is the last field of a row, so an unknown ItemMinorType name throws only
            // after all earlier fields have been read.
            ret.MinorType = (ItemMinorType)Enum.Parse(typeof(ItemMinorType), br.ReadString());
            return ret;
        }

        public static Dictionary<int, ItemConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ItemConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ItemConfigLO data = ParseData(br);
                // A repeated id throws ArgumentException. The table is never cleared, so parsing
                // the same data twice also throws.
                Dictionary.Add(data.id, data);
            }
        }
        public static ItemConfigLO Get(int id)
        {
            ItemConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the shared table, not a copy, or null before the first Parse.
        /// </summary>
        public static Dictionary<int, ItemConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
