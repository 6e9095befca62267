/*
 * Holds the resident limit table. Each row is an id and a Limit, both ints. Parse reads them after
 * a leading row count into the static Dictionary keyed by id, and Get returns a row or null.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class ResidentLimitConfigLO
    {
        public static readonly String urlKey = "Actor_ResidentLimitConfigLO";
        public int id { get; private set; }
        public int Limit { get; private set; }

        public static ResidentLimitConfigLO ParseData(BinaryReader br)
        {
            ResidentLimitConfigLO ret = new ResidentLimitConfigLO();
            // Each row is exactly 8 bytes with id before Limit; swapping the two reads would key
            // the rows by their limits.
            ret.id = br.ReadInt32();
            ret.Limit = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, ResidentLimitConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Created once and reused, so a second Parse adds rows and a repeated id throws.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ResidentLimitConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ResidentLimitConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static ResidentLimitConfigLO Get(int id)
        {
            ResidentLimitConfigLO ret = null;
            // Returns null when nothing is loaded or the id is missing.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, ResidentLimitConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
