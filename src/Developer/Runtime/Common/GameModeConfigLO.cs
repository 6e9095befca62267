/*
 * Decodes game mode rows from binary. ParseData reads the id, mode type, name, unlock condition,
 * unlock text, pass condition and description in that order. Parse files the rows by id in the
 * static Dictionary that Get reads. Name, UnlockDesc and Desc keep the raw string and hand it to
 * LaMgr.GetLa on each read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    public class GameModeConfigLO
    {
        public static readonly String urlKey = "Common_GameModeConfigLO";
        public int id { get; private set; }
        public GameModeType ModeType { get; private set; }
        private String m_Name;
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public String UnlockCondition { get; private set; }
        private String m_UnlockDesc;
        public String UnlockDesc
        {
            get { return LaMgr.GetLa(m_UnlockDesc); }
            private set { m_UnlockDesc = value; }
        }
        public int PassCondition { get; private set; }
        private String m_Desc;
        public String Desc
        {
            get { return LaMgr.GetLa(m_Desc); }
            private set { m_Desc = value; }
        }

        public static GameModeConfigLO ParseData(BinaryReader br)
        {
            GameModeConfigLO ret = new GameModeConfigLO();
            ret.id = br.ReadInt32();
            ret.ModeType = (GameModeType)Enum.Parse(typeof(GameModeType), br.ReadString());
            ret.Name = br.ReadString();
            ret.UnlockCondition = br.ReadString();
            // Only UnlockCondition turns an empty string into null. The three texts stay empty
            // strings and still pass through LaMgr.GetLa.
            if (String.IsNullOrEmpty(ret.UnlockCondition))
            {
                ret.UnlockCondition = null;
            }
            ret.UnlockDesc = br.ReadString();
            // PassCondition is a 4-byte int between two strings; reading it as a string would
            // misalign every later row.
            ret.PassCondition = br.ReadInt32();
            ret.Desc = br.ReadString();
            return ret;
        }

        public static Dictionary<int, GameModeConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Created once; later calls append, and a repeated id throws.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, GameModeConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                GameModeConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static GameModeConfigLO Get(int id)
        {
            GameModeConfigLO ret = null;
            // Returns null before loading or for an unknown id.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, GameModeConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
