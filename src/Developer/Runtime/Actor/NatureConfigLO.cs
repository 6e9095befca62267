/*
 * Decodes nature rows from binary config. ParseData reads one row field by field, including two
 * counted maps of property and reward modifiers. Parse then fills the static Dictionary by id,
 * which Get looks up. Name and Desc keep the raw stored string and pass it through LaMgr.GetLa on
 * every read, rather than returning it directly.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class NatureConfigLO
    {
        public static readonly String urlKey = "Actor_NatureConfigLO";
        public int id { get; private set; }
        private String m_Name;
        /// <summary>
        /// The setter is private and only ParseData assigns it; the getter never returns m_Name
        /// unchanged through LaMgr.
        /// </summary>
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public String Tag { get; private set; }
        public NatureFixType Type { get; private set; }
        public GainType EffectType { get; private set; }
        public Dictionary<ActorProType, float> FixPro { get; private set; }
        public Dictionary<RewardType, float> FixReward { get; private set; }
        public int Value { get; private set; }
        public bool IsPools { get; private set; }
        private String m_Desc;
        public String Desc
        {
            get { return LaMgr.GetLa(m_Desc); }
            private set { m_Desc = value; }
        }

        public static NatureConfigLO ParseData(BinaryReader br)
        {
            NatureConfigLO ret = new NatureConfigLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            ret.Tag = br.ReadString();
            // Only Tag becomes null when empty. Name and Desc keep an empty string and still go
            // through LaMgr.GetLa.
            if (String.IsNullOrEmpty(ret.Tag))
            {
                ret.Tag = null;
            }
            ret.Type = (NatureFixType)Enum.Parse(typeof(NatureFixType), br.ReadString());
            ret.EffectType = (GainType)Enum.Parse(typeof(GainType), br.ReadString());
            // Each map is a count followed by that many name/float pairs. With a count of 0 the
            // map is empty, never null, unlike the lists in ProduceConfigLO. A repeated key within
            // one row makes Dictionary.Add throw.
            Dictionary<ActorProType, float> FixProTemp = new Dictionary<ActorProType, float>();
            int FixProLength = br.ReadInt32();
            for (int idx = 0; idx < FixProLength; ++idx)
            {
                ActorProType FixPro_Key = (ActorProType)Enum.Parse(typeof(ActorProType), br.ReadString());
                FixProTemp.Add(FixPro_Key, br.ReadSingle());
            }
            ret.FixPro = FixProTemp;
            Dictionary<RewardType, float> FixRewardTemp = new Dictionary<RewardType, float>();
            int FixRewardLength = br.ReadInt32();
            for (int idx = 0; idx < FixRewardLength; ++idx)
            {
                RewardType FixReward_Key = (RewardType)Enum.Parse(typeof(RewardType), br.ReadString());
                FixRewardTemp.Add(FixReward_Key, br.ReadSingle());
            }
            ret.FixReward = FixRewardTemp;
            ret.Value = br.ReadInt32();
            ret.IsPools = br.ReadBoolean();
            ret.Desc = br.ReadString();
            return ret;
        }

        public static Dictionary<int, NatureConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Created on the first Parse and kept, so later Parse calls append and a repeated id
            // throws in Dictionary.Add.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, NatureConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                NatureConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static NatureConfigLO Get(int id)
        {
            NatureConfigLO ret = null;
            // Returns null until Parse has run, or when the id is absent.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, NatureConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
