/*
 * Reads buff rows from a binary stream into a static id-keyed table, taking each row's fields in a
 * fixed order that must match the data layout. Enum fields arrive as their names and are converted
 * with Enum.Parse, so an unknown name throws ArgumentException and stops the load. Two
 * property-bonus maps close each row, each stored as a count followed by name/value pairs. Parse
 * fills the table, and Get reads from it, returning null before any Parse has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using jsonDataLo;

namespace Actor
{
    public class BuffConfigLO
    {
        public static readonly String urlKey = "Actor_BuffConfigLO";
        /// <summary>ID</summary>
        public int id { get; private set; }
        /// <summary>名字</summary>
        private String m_Name;
        public String Name
        {
            // The stored key is passed through LaMgr.GetLa on every read of Name, not once at load
            // time.
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        /// <summary>事件</summary>
        public BuffEventType EventType { get; private set; }
        /// <summary>Tag</summary>
        public String Tag { get; private set; }
        /// <summary>解析器</summary>
        public String Parser { get; private set; }
        /// <summary>影响类型</summary>
        public GainType EffectType { get; private set; }
        /// <summary>叠层</summary>
        public int Overlay { get; private set; }
        /// <summary>时间</summary>
        public float Time { get; private set; }
        public Dictionary<ActorProType, int> ProFix { get; private set; }
        public Dictionary<ActorProType, float> ProFixRate { get; private set; }

        public static BuffConfigLO ParseData(BinaryReader br)
        {
            BuffConfigLO ret = new BuffConfigLO();
            ret.id = br.ReadInt32();
            // Unlike Tag and Parser, an empty name is kept as an empty string and is not turned
            // into null.
            ret.Name = br.ReadString();
            ret.EventType = (BuffEventType)Enum.Parse(typeof(BuffEventType), br.ReadString());
            ret.Tag = br.ReadString();
            // Empty Tag and Parser values become null, so callers must test for null, not for an
            // empty string.
            if (String.IsNullOrEmpty(ret.Tag))
            {
                ret.Tag = null;
            }
            ret.Parser = br.ReadString();
            if (String.IsNullOrEmpty(ret.Parser))
            {
                ret.Parser = null;
            }
            ret.EffectType = (GainType)Enum.Parse(typeof(GainType), br.ReadString());
            ret.Overlay = br.ReadInt32();
            ret.Time = br.ReadSingle();
            // Both maps are always created, so a count of zero or below gives an empty map, never
            // null. A repeated property name within one row throws ArgumentException.
            Dictionary<ActorProType, int> ProFixTemp = new Dictionary<ActorProType, int>();
            int ProFixLength = br.ReadInt32();
            for (int idx = 0; idx < ProFixLength; ++idx)
            {
                ActorProType ProFix_Key = (ActorProType)Enum.Parse(typeof(ActorProType), br.ReadString());
                ProFixTemp.Add(ProFix_Key, br.ReadInt32());
            }
            ret.ProFix = ProFixTemp;
            Dictionary<ActorProType, float> ProFixRateTemp = new Dictionary<ActorProType, float>();
            int ProFixRateLength = br.ReadInt32();
            for (int idx = 0; idx < ProFixRateLength; ++idx)
            {
                ActorProType ProFixRate_Key = (ActorProType)Enum.Parse(typeof(ActorProType), br.ReadString());
                // Rate values are read as floats, while the ProFix values above are read as ints.
                ProFixRateTemp.Add(ProFixRate_Key, br.ReadSingle());
            }
            ret.ProFixRate = ProFixRateTemp;
            return ret;
        }

        public static Dictionary<int, BuffConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, BuffConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                BuffConfigLO data = ParseData(br);
                // A repeated id throws here, and the rows added before the failing one stay in the
                // table.
                Dictionary.Add(data.id, data);
            }
        }
        public static BuffConfigLO Get(int id)
        {
            BuffConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, BuffConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
