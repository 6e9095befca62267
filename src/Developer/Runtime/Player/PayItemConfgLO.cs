/*
 * Loads purchasable item definitions from a binary stream into a static table keyed by id.
 * ParseData reads one record in a fixed order: keys, the platform, the store page and the sub type
 * from enum names, a name, a texture, a list of integers, a list of RewardLo records and a
 * description. Parse reads a count and repeats ParseData, and the Get overloads read the resulting
 * Dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using jsonDataLo;

namespace Player
{
    public class PayItemConfgLO
    {
        public static readonly String urlKey = "Player_PayItemConfgLO";
        public int id { get; private set; }
        public String ItemKey { get; private set; }
        public AppPlatformType PlatformType { get; private set; }
        public String PlatformItemKey { get; private set; }
        public PayStorePageType PageType { get; private set; }
        public PaySubType PaySubType { get; private set; }
        /// <summary>
        /// Name and Desc keep the raw stored strings; their public getters pass them through
        /// LaMgr.GetLa on every read.
        /// </summary>
        private String m_Name;
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public String Texture { get; private set; }
        /// <summary>
        /// Buffs is null, not empty, when its stored count is zero or less, and Rewards works the
        /// same way.
        /// </summary>
        public List<int> Buffs { get; private set; }
        public List<RewardLo> Rewards { get; private set; }
        private String m_Desc;
        public String Desc
        {
            get { return LaMgr.GetLa(m_Desc); }
            private set { m_Desc = value; }
        }

        public static PayItemConfgLO ParseData(BinaryReader br)
        {
            PayItemConfgLO ret = new PayItemConfgLO();
            ret.id = br.ReadInt32();
            ret.ItemKey = br.ReadString();
            if (String.IsNullOrEmpty(ret.ItemKey))
            {
                ret.ItemKey = null;
            }
            ret.PlatformType = (AppPlatformType)Enum.Parse(typeof(AppPlatformType), br.ReadString());
            ret.PlatformItemKey = br.ReadString();
            if (String.IsNullOrEmpty(ret.PlatformItemKey))
            {
                ret.PlatformItemKey = null;
            }
            // Page type and sub type are read as two consecutive enum names. An unrecognized name
            // in either throws ArgumentException and ends the whole Parse.
            ret.PageType = (PayStorePageType)Enum.Parse(typeof(PayStorePageType), br.ReadString());
            ret.PaySubType = (PaySubType)Enum.Parse(typeof(PaySubType), br.ReadString());
            // Name and Desc are stored as read, without the empty-to-null step used for ItemKey,
            // PlatformItemKey and Texture.
            ret.Name = br.ReadString();
            ret.Texture = br.ReadString();
            if (String.IsNullOrEmpty(ret.Texture))
            {
                ret.Texture = null;
            }
            List<int> BuffsTemp = null;
            // Example: a length of 2 reads two 4-byte integers, so Buffs takes 4 + 8 = 12 bytes in
            // the stream before the Rewards length prefix.
            int BuffsLength = br.ReadInt32();
            if (BuffsLength > 0)
            {
                BuffsTemp = new List<int>();
                for (int idx = 0; idx < BuffsLength; ++idx)
                {
                    BuffsTemp.Add(br.ReadInt32());
                }
            }
            ret.Buffs = BuffsTemp;
            List<RewardLo> RewardsTemp = null;
            int RewardsLength = br.ReadInt32();
            if (RewardsLength > 0)
            {
                RewardsTemp = new List<RewardLo>();
                for (int idx = 0; idx < RewardsLength; ++idx)
                {
                    RewardsTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.Rewards = RewardsTemp;
            // Desc is the last field, so the next record starts right after this string.
            ret.Desc = br.ReadString();
            return ret;
        }

        public static Dictionary<int, PayItemConfgLO> Dictionary { get; private set; }
        /// <summary>
        /// Records accumulate across calls, and a duplicate id makes Add throw ArgumentException.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, PayItemConfgLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                PayItemConfgLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static PayItemConfgLO Get(int id)
        {
            PayItemConfgLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, PayItemConfgLO> Get()
        {
            return Dictionary;
        }
    }
}
