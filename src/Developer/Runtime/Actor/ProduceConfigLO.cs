/*
 * Decodes production recipe rows from binary. ParseData reads one row, including a counted list of
 * rewards handed to RewardLo.ParseData. Parse stores the rows by id in the static Dictionary, and
 * Get reads them back. RewardLo.ParseData must consume exactly its own bytes from the shared
 * reader, because the next field or row is read right after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using jsonDataLo;

namespace Actor
{
    public class ProduceConfigLO
    {
        public static readonly String urlKey = "Actor_ProduceConfigLO";
        public int id { get; private set; }
        private String m_Name;
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public ProduceType Type { get; private set; }
        public int Parent { get; private set; }
        public int Quality { get; private set; }
        public int ResearchCost { get; private set; }
        public int NeedItem { get; private set; }
        public int NeedItemAmount { get; private set; }
        public int ProduceItem { get; private set; }
        public int ProduceAmount { get; private set; }
        public float Time { get; private set; }
        public float Cooldown { get; private set; }
        public List<RewardLo> Rewards { get; private set; }

        public static ProduceConfigLO ParseData(BinaryReader br)
        {
            ProduceConfigLO ret = new ProduceConfigLO();
            ret.id = br.ReadInt32();
            // Name keeps the raw string, and the public getter passes it through LaMgr.GetLa on
            // each read.
            ret.Name = br.ReadString();
            ret.Type = (ProduceType)Enum.Parse(typeof(ProduceType), br.ReadString());
            ret.Parent = br.ReadInt32();
            ret.Quality = br.ReadInt32();
            ret.ResearchCost = br.ReadInt32();
            ret.NeedItem = br.ReadInt32();
            ret.NeedItemAmount = br.ReadInt32();
            ret.ProduceItem = br.ReadInt32();
            ret.ProduceAmount = br.ReadInt32();
            // Time and Cooldown are 4-byte floats, read in that order after the int columns.
            ret.Time = br.ReadSingle();
            ret.Cooldown = br.ReadSingle();
            List<RewardLo> RewardsTemp = null;
            int RewardsLength = br.ReadInt32();
            // A count of 0 or less leaves Rewards null rather than an empty list, so callers must
            // check for null before iterating. For example, a count of 2 reads two RewardLo
            // records back to back.
            if (RewardsLength > 0)
            {
                RewardsTemp = new List<RewardLo>();
                for (int idx = 0; idx < RewardsLength; ++idx)
                {
                    RewardsTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.Rewards = RewardsTemp;
            return ret;
        }

        public static Dictionary<int, ProduceConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Built once; later Parse calls add to it, and a repeated id throws.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ProduceConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ProduceConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static ProduceConfigLO Get(int id)
        {
            ProduceConfigLO ret = null;
            // Returns null if nothing is loaded or the id is absent.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, ProduceConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
