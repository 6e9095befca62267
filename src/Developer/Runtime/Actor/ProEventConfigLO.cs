/*
 * Reads the property-event table. Each row is an id, an event type stored by name, and a
 * MinValue/MaxValue pair. Parse collects the rows into the static Dictionary keyed by id, which
 * Get serves.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class ProEventConfigLO
    {
        public static readonly String urlKey = "Actor_ProEventConfigLO";
        public int id { get; private set; }
        public BuffEventType EventType { get; private set; }
        public int MinValue { get; private set; }
        public int MaxValue { get; private set; }

        public static ProEventConfigLO ParseData(BinaryReader br)
        {
            ProEventConfigLO ret = new ProEventConfigLO();
            ret.id = br.ReadInt32();
            // Enum.Parse throws if the stored name is not a BuffEventType member.
            ret.EventType = (BuffEventType)Enum.Parse(typeof(BuffEventType), br.ReadString());
            // Min is read before Max. Both ints are kept as stored, with no comparison between
            // them.
            ret.MinValue = br.ReadInt32();
            ret.MaxValue = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, ProEventConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ProEventConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ProEventConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static ProEventConfigLO Get(int id)
        {
            ProEventConfigLO ret = null;
            // Returns null before Parse and for unknown ids.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, ProEventConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
