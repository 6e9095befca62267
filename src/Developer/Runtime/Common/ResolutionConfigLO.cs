/*
 * Builds an in-memory table of width and height pairs from a binary stream. Parse reads a record
 * count and then calls ParseData once per record, storing each result in the static Dictionary
 * under its id. The two Get overloads read that same table, so they only find entries after Parse
 * has run.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    public class ResolutionConfigLO
    {
        public static readonly String urlKey = "Common_ResolutionConfigLO";
        public int id { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Reads three little-endian 32-bit integers, 12 bytes in all, in the order id, Width,
        /// Height. The stream must be positioned at the start of a record.
        /// </summary>
        public static ResolutionConfigLO ParseData(BinaryReader br)
        {
            ResolutionConfigLO ret = new ResolutionConfigLO();
            ret.id = br.ReadInt32();
            ret.Width = br.ReadInt32();
            ret.Height = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, ResolutionConfigLO> Dictionary { get; private set; }
        /// <summary>
        /// Example: a count of 2 followed by two records uses 4 + 2 × 12 = 28 bytes. The dictionary
        /// is created once and not cleared, so an id that is already present makes Add throw.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ResolutionConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ResolutionConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static ResolutionConfigLO Get(int id)
        {
            ResolutionConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, ResolutionConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
