/*
 * Loads language entries from a binary stream into a static table keyed by id. Each entry holds a
 * display name and a LanguageType parsed from its stored name. Parse reads a count and then calls
 * ParseData that many times, and the Get overloads look entries up afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Language
{
    public class LanguageSettingLO
    {
        public static readonly String urlKey = "Language_LanguageSettingLO";
        public int id { get; private set; }
        public String Name { get; private set; }
        public LanguageType LanguageType { get; private set; }

        public static LanguageSettingLO ParseData(BinaryReader br)
        {
            LanguageSettingLO ret = new LanguageSettingLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            // An empty name becomes null, so callers only need to check for null.
            if (String.IsNullOrEmpty(ret.Name))
            {
                ret.Name = null;
            }
            // An unknown enum name throws ArgumentException and stops Parse; the records read
            // before it stay in the Dictionary.
            ret.LanguageType = (LanguageType)Enum.Parse(typeof(LanguageType), br.ReadString());
            return ret;
        }

        public static Dictionary<int, LanguageSettingLO> Dictionary { get; private set; }
        /// <summary>
        /// The table is not cleared between calls, so a repeated id makes Add throw.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, LanguageSettingLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                LanguageSettingLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static LanguageSettingLO Get(int id)
        {
            LanguageSettingLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, LanguageSettingLO> Get()
        {
            return Dictionary;
        }
    }
}
