/*
 * Reads one table of idea-parser rows from a binary stream. Parse reads a row count and then that
 * many rows through ParseData into the static Dictionary keyed by id, and the two Get overloads
 * read that dictionary. LocalDataMgr finds the class by its urlKey field and its Parse method.
 * Fields are read in a fixed order that must match the bytes, so reordering the reads breaks every
 * later row.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class IdeaParserConfigLO
    {
        public static readonly String urlKey = "Actor_IdeaParserConfigLO";
        public int id { get; private set; }
        public IdeaStateType State { get; private set; }
        public String Idea { get; private set; }
        public bool IsDefault { get; private set; }
        public int Priority { get; private set; }
        public bool IsForce { get; private set; }
        public bool CanBreak { get; private set; }
        public float Rate { get; private set; }
        public ActorProType ProType { get; private set; }
        public String Expression { get; private set; }
        public int Value { get; private set; }

        public static IdeaParserConfigLO ParseData(BinaryReader br)
        {
            IdeaParserConfigLO ret = new IdeaParserConfigLO();
            ret.id = br.ReadInt32();
            // Enum columns are stored as member names, and Enum.Parse throws on a name that
            // IdeaStateType lacks, which stops the load.
            ret.State = (IdeaStateType)Enum.Parse(typeof(IdeaStateType), br.ReadString());
            ret.Idea = br.ReadString();
            // An empty Idea or Expression comes back as null, so readers must test for null, not
            // for an empty string.
            if (String.IsNullOrEmpty(ret.Idea))
            {
                ret.Idea = null;
            }
            ret.IsDefault = br.ReadBoolean();
            ret.Priority = br.ReadInt32();
            ret.IsForce = br.ReadBoolean();
            ret.CanBreak = br.ReadBoolean();
            ret.Rate = br.ReadSingle();
            ret.ProType = (ActorProType)Enum.Parse(typeof(ActorProType), br.ReadString());
            ret.Expression = br.ReadString();
            if (String.IsNullOrEmpty(ret.Expression))
            {
                ret.Expression = null;
            }
            ret.Value = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, IdeaParserConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            // The dictionary is created once and kept. A second Parse adds to it, and
            // Dictionary.Add throws on an id that is already present.
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, IdeaParserConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                IdeaParserConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static IdeaParserConfigLO Get(int id)
        {
            IdeaParserConfigLO ret = null;
            // Returns null both before any Parse and for an unknown id.
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, IdeaParserConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
