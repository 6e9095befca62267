/*
 * Holds skin part rows. Each row is an id, a part type stored by name, and a prefab string.
 * ParseData reads them, and Parse collects them into the static Dictionary keyed by id for Get.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class SkinPartConfigLO
    {
        public static readonly String urlKey = "Actor_SkinPartConfigLO";
        public int id { get; private set; }
        public SkinPartType Type { get; private set; }
        public String Prefab { get; private set; }

        public static SkinPartConfigLO ParseData(BinaryReader br)
        {
            SkinPartConfigLO ret = new SkinPartConfigLO();
            ret.id = br.ReadInt32();
            // Enum.Parse throws if the stored name is not a SkinPartType member.
            ret.Type = (SkinPartType)Enum.Parse(typeof(SkinPartType), br.ReadString());
            ret.Prefab = br.ReadString();
            // An empty Prefab becomes null, so a part with no prefab reads as null.
            if (String.IsNullOrEmpty(ret.Prefab))
            {
                ret.Prefab = null;
            }
            return ret;
        }

        public static Dictionary<int, SkinPartConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Kept across Parse calls; a repeated id throws.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, SkinPartConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                SkinPartConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static SkinPartConfigLO Get(int id)
        {
            SkinPartConfigLO ret = null;
            // Returns null before Parse runs or when the id is absent.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, SkinPartConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
