/*
 * Reads string-keyed setting rows, each an id and a content string, from a binary stream into a
 * static table and returns them by id.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    public class GameSettingLO
    {
        public static readonly String urlKey = "Common_GameSettingLO";
        /// <summary>ID</summary>
        public String id { get; private set; }
        /// <summary>内容</summary>
        public String Content { get; private set; }

        public static GameSettingLO ParseData(BinaryReader br)
        {
            GameSettingLO ret = new GameSettingLO();
            ret.id = br.ReadString();
            if (String.IsNullOrEmpty(ret.id))
            {
                ret.id = null;
            }
            // An empty content string is stored as null, so a setting written with no content
            // reads back as null, not "".
            ret.Content = br.ReadString();
            if (String.IsNullOrEmpty(ret.Content))
            {
                ret.Content = null;
            }
            return ret;
        }

        public static Dictionary<String, GameSettingLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<String, GameSettingLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                GameSettingLO data = ParseData(br);
                // A row whose id was empty reaches this Add as null and throws
                // ArgumentNullException. A repeated id throws ArgumentException.
                Dictionary.Add(data.id, data);
            }
        }
        public static GameSettingLO Get(String id)
        {
            GameSettingLO ret = null;
            // Returns null for a missing id or before Parse. Once the table exists, a null id
            // throws.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<String, GameSettingLO> Get()
        {
            return Dictionary;
        }
    }
}
