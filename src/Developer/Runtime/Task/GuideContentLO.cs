/*
 * Loads guide content entries from a binary stream into a static table keyed by id. ParseData
 * reads a story number, a GuideTargetType from its stored name, two optional strings and a pair of
 * float offsets. Parse repeats ParseData for a counted number of records, and Get and Get() read
 * the shared Dictionary afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Task
{
    public class GuideContentLO
    {
        public static readonly String urlKey = "Task_GuideContentLO";
        public int id { get; private set; }
        public int Story { get; private set; }
        public GuideTargetType TargetType { get; private set; }
        public String SelectFunc { get; private set; }
        public String DoFunc { get; private set; }
        public float OffsetX { get; private set; }
        public float OffsetY { get; private set; }

        public static GuideContentLO ParseData(BinaryReader br)
        {
            GuideContentLO ret = new GuideContentLO();
            ret.id = br.ReadInt32();
            ret.Story = br.ReadInt32();
            // A name that is not a GuideTargetType member throws ArgumentException and ends the
            // whole Parse call.
            ret.TargetType = (GuideTargetType)Enum.Parse(typeof(GuideTargetType), br.ReadString());
            // SelectFunc and DoFunc become null when stored empty, so null marks an absent value.
            ret.SelectFunc = br.ReadString();
            if (String.IsNullOrEmpty(ret.SelectFunc))
            {
                ret.SelectFunc = null;
            }
            ret.DoFunc = br.ReadString();
            if (String.IsNullOrEmpty(ret.DoFunc))
            {
                ret.DoFunc = null;
            }
            // Each offset is a 4-byte single, X before Y, and these 8 bytes end the record.
            ret.OffsetX = br.ReadSingle();
            ret.OffsetY = br.ReadSingle();
            return ret;
        }

        public static Dictionary<int, GuideContentLO> Dictionary { get; private set; }
        /// <summary>
        /// The Dictionary persists between calls, so an id added earlier makes a later Add throw.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, GuideContentLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                GuideContentLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static GuideContentLO Get(int id)
        {
            GuideContentLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, GuideContentLO> Get()
        {
            return Dictionary;
        }
    }
}
