/*
 * Holds the recruit cost table. Each row is two ints, id then Cost. Parse reads a row count
 * followed by that many rows into the static Dictionary that Get looks up.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class RecruitCostConfigLO
    {
        public static readonly String urlKey = "Actor_RecruitCostConfigLO";
        public int id { get; private set; }
        public int Cost { get; private set; }

        public static RecruitCostConfigLO ParseData(BinaryReader br)
        {
            RecruitCostConfigLO ret = new RecruitCostConfigLO();
            // Each row takes 8 bytes, so a table of 3 rows is 4 + 3 × 8 = 28 bytes including the
            // count.
            ret.id = br.ReadInt32();
            ret.Cost = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, RecruitCostConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Kept across calls; a repeated id throws.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, RecruitCostConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                RecruitCostConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static RecruitCostConfigLO Get(int id)
        {
            RecruitCostConfigLO ret = null;
            // Returns null before Parse or for an absent id.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, RecruitCostConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
