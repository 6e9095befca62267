/*
 * Holds the name pool. Each row is an id, a name and a sex read from binary. Parse collects the
 * rows by id into the static Dictionary that both Get overloads read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class RandomNameLO
    {
        public static readonly String urlKey = "Actor_RandomNameLO";
        public int id { get; private set; }
        public String Name { get; private set; }
        public SexType Sex { get; private set; }

        public static RandomNameLO ParseData(BinaryReader br)
        {
            RandomNameLO ret = new RandomNameLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            // An empty stored name becomes null.
            if (String.IsNullOrEmpty(ret.Name))
            {
                ret.Name = null;
            }
            // Sex is stored as a SexType member name, and an unknown name makes Enum.Parse throw.
            ret.Sex = (SexType)Enum.Parse(typeof(SexType), br.ReadString());
            return ret;
        }

        public static Dictionary<int, RandomNameLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // Created once; further Parse calls append, and a repeated id throws in
            // Dictionary.Add.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, RandomNameLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                RandomNameLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static RandomNameLO Get(int id)
        {
            RandomNameLO ret = null;
            // Returns null before loading or for an unknown id.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, RandomNameLO> Get()
        {
            return Dictionary;
        }
    }
}
