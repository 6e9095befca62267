/*
 * Loads defense building definitions from a binary stream into a static table keyed by id.
 * ParseData reads one record field by field: it turns a stored type name into DefenseBuildType and
 * an empty prefab name into null. Parse repeats ParseData for a counted number of records. The
 * Name property keeps the raw stored string and passes it through LaMgr.GetLa each time it is
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Defense
{
    public class DefenseTechConfigLO
    {
        public static readonly String urlKey = "Defense_DefenseTechConfigLO";
        public int id { get; private set; }
        private String m_Name;
        public String Name
        {
            // The lookup runs on every access, not once at parse time, so the value returned
            // depends on LaMgr.GetLa at the moment of the read.
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public DefenseBuildType Type { get; private set; }
        public int UnlockBuild { get; private set; }
        public String PrefabName { get; private set; }
        public int Hp { get; private set; }
        public int Atk { get; private set; }
        public int Def { get; private set; }
        public int Repair { get; private set; }

        public static DefenseTechConfigLO ParseData(BinaryReader br)
        {
            DefenseTechConfigLO ret = new DefenseTechConfigLO();
            ret.id = br.ReadInt32();
            // Name is stored as read, so an empty string stays empty here, unlike PrefabName.
            ret.Name = br.ReadString();
            // Enum.Parse matches the stored name case-sensitively. A name that is not a
            // DefenseBuildType member throws ArgumentException, which ends the whole Parse call.
            ret.Type = (DefenseBuildType)Enum.Parse(typeof(DefenseBuildType), br.ReadString());
            ret.UnlockBuild = br.ReadInt32();
            ret.PrefabName = br.ReadString();
            if (String.IsNullOrEmpty(ret.PrefabName))
            {
                ret.PrefabName = null;
            }
            // The four stats Hp, Atk, Def and Repair come last, as 16 bytes, and end the record.
            ret.Hp = br.ReadInt32();
            ret.Atk = br.ReadInt32();
            ret.Def = br.ReadInt32();
            ret.Repair = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, DefenseTechConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, DefenseTechConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                DefenseTechConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static DefenseTechConfigLO Get(int id)
        {
            DefenseTechConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, DefenseTechConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
