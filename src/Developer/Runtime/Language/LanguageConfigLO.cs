/*
 * Loads text rows keyed by a string id, each with Chinese, English and Spanish strings, from a
 * binary stream into a static table. Every string that arrives empty is stored as null, so a row
 * with no text for a language holds null in that column.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Language
{
    public class LanguageConfigLO
    {
        public static readonly String urlKey = "Language_LanguageConfigLO";
        /// <summary>标识ID</summary>
        public String id { get; private set; }
        /// <summary>中文</summary>
        public String Chinese { get; private set; }
        /// <summary>英语</summary>
        public String English { get; private set; }
        /// <summary>西班牙语</summary>
        public String Spanish { get; private set; }

        public static LanguageConfigLO ParseData(BinaryReader br)
        {
            LanguageConfigLO ret = new LanguageConfigLO();
            // The id must be non-empty, because an empty one becomes null and Dictionary.Add
            // rejects a null key with ArgumentNullException.
            ret.id = br.ReadString();
            if (String.IsNullOrEmpty(ret.id))
            {
                ret.id = null;
            }
            ret.Chinese = br.ReadString();
            if (String.IsNullOrEmpty(ret.Chinese))
            {
                ret.Chinese = null;
            }
            ret.English = br.ReadString();
            if (String.IsNullOrEmpty(ret.English))
            {
                ret.English = null;
            }
            ret.Spanish = br.ReadString();
            if (String.IsNullOrEmpty(ret.Spanish))
            {
                ret.Spanish = null;
            }
            return ret;
        }

        public static Dictionary<String, LanguageConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<String, LanguageConfigLO>();
            }
            // The count prefix is an Int32, and a negative value skips the loop and adds nothing.
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                LanguageConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// Returns null for an unknown id or before Parse. Once the table exists, a null id throws
        /// ArgumentNullException.
        /// </summary>
        public static LanguageConfigLO Get(String id)
        {
            LanguageConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the live table, so entries added by later Parse calls show up in it.
        /// </summary>
        public static Dictionary<String, LanguageConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
