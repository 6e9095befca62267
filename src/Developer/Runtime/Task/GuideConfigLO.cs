/*
 * Loads guide steps from a binary stream into a static table keyed by a string id. Each step holds
 * a flag, trigger and end condition strings, an integer Content and a Next step id stored as a
 * string. Empty strings are turned into null. Parse reads a count and calls ParseData for each
 * record, and Get looks steps up by their string id.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Task
{
    public class GuideConfigLO
    {
        public static readonly String urlKey = "Task_GuideConfigLO";
        public String id { get; private set; }
        public bool IsOther { get; private set; }
        public String TriggerCondition { get; private set; }
        public String EndCondition { get; private set; }
        public int Content { get; private set; }
        /// <summary>
        /// Next uses the same string type as the dictionary key and is null when the stored value
        /// is empty.
        /// </summary>
        public String Next { get; private set; }

        public static GuideConfigLO ParseData(BinaryReader br)
        {
            GuideConfigLO ret = new GuideConfigLO();
            ret.id = br.ReadString();
            // An empty id becomes null, and Dictionary.Add rejects a null key with
            // ArgumentNullException, so every stored guide id has to be non-empty.
            if (String.IsNullOrEmpty(ret.id))
            {
                ret.id = null;
            }
            // ReadBoolean uses one byte, and any nonzero byte reads as true.
            ret.IsOther = br.ReadBoolean();
            ret.TriggerCondition = br.ReadString();
            if (String.IsNullOrEmpty(ret.TriggerCondition))
            {
                ret.TriggerCondition = null;
            }
            ret.EndCondition = br.ReadString();
            if (String.IsNullOrEmpty(ret.EndCondition))
            {
                ret.EndCondition = null;
            }
            ret.Content = br.ReadInt32();
            ret.Next = br.ReadString();
            if (String.IsNullOrEmpty(ret.Next))
            {
                ret.Next = null;
            }
            return ret;
        }

        public static Dictionary<String, GuideConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<String, GuideConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                GuideConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// A null id makes TryGetValue throw ArgumentNullException instead of returning null.
        /// </summary>
        public static GuideConfigLO Get(String id)
        {
            GuideConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<String, GuideConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
