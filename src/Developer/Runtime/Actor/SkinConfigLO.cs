/*
 * Holds skin rows. ParseData reads the id, the skin type and sex as enum names, a store flag, and
 * a counted list of part ids. Parse stores the rows by id in the static Dictionary that Get reads.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class SkinConfigLO
    {
        public static readonly String urlKey = "Actor_SkinConfigLO";
        public int id { get; private set; }
        public SkinType Type { get; private set; }
        public SexType Sex { get; private set; }
        public bool IsExistInStore { get; private set; }
        public List<int> Parts { get; private set; }

        public static SkinConfigLO ParseData(BinaryReader br)
        {
            SkinConfigLO ret = new SkinConfigLO();
            ret.id = br.ReadInt32();
            // Type is read before Sex. Both are stored as member names, and Enum.Parse throws on a
            // name its enum lacks.
            ret.Type = (SkinType)Enum.Parse(typeof(SkinType), br.ReadString());
            ret.Sex = (SexType)Enum.Parse(typeof(SexType), br.ReadString());
            ret.IsExistInStore = br.ReadBoolean();
            List<int> PartsTemp = null;
            int PartsLength = br.ReadInt32();
            // A count of 0 leaves Parts null, not empty. For example, a count of 3 reads three
            // ints into a three-item list.
            if (PartsLength > 0)
            {
                PartsTemp = new List<int>();
                for (int idx = 0; idx < PartsLength; ++idx)
                {
                    PartsTemp.Add(br.ReadInt32());
                }
            }
            ret.Parts = PartsTemp;
            return ret;
        }

        public static Dictionary<int, SkinConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Created on the first Parse and kept; a repeated id throws in Dictionary.Add.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, SkinConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                SkinConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static SkinConfigLO Get(int id)
        {
            SkinConfigLO ret = null;
            // Returns null before loading or for absent ids.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, SkinConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
