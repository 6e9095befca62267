/*
 * Loads level rows from a binary stream into a static table keyed by id and serves lookups from
 * it. Parse must run before Get returns anything. Each row is three little-endian Int32 values,
 * read in the order id, Exp, TaskCost.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class ActorLevelConfigLO
    {
        public static readonly String urlKey = "Actor_ActorLevelConfigLO";
        public int id { get; private set; }
        public int Exp { get; private set; }
        public int TaskCost { get; private set; }

        /// <summary>
        /// Each row takes exactly 12 bytes, so a stream holding a count of 2 followed by two rows
        /// is 4 + 24 = 28 bytes long.
        /// </summary>
        public static ActorLevelConfigLO ParseData(BinaryReader br)
        {
            return new ActorLevelConfigLO()
            {
                id = br.ReadInt32(),
                Exp = br.ReadInt32(),
                TaskCost = br.ReadInt32()
            };
        }

        public static Dictionary<int, ActorLevelConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, ActorLevelConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                ActorLevelConfigLO data = ParseData(br);
                // A repeated id throws here, including one already loaded by an earlier Parse
                // call, because the table is never cleared.
                Dictionary.Add(data.id, data);
            }
        }
        public static ActorLevelConfigLO Get(int id)
        {
            ActorLevelConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, ActorLevelConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
