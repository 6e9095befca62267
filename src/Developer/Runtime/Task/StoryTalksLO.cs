/*
 * Loads dialogue lines from a binary stream into a static table keyed by id. Each line has a name,
 * a content string and an integer Next. Name and Content keep their raw strings, and their getters
 * pass them through LaMgr.GetLa on each read. Parse reads a count and calls ParseData for each
 * record.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Task
{
    public class StoryTalksLO
    {
        public static readonly String urlKey = "Task_StoryTalksLO";
        public int id { get; private set; }
        private String m_Name;
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        private String m_Content;
        public String Content
        {
            get { return LaMgr.GetLa(m_Content); }
            private set { m_Content = value; }
        }
        public int Next { get; private set; }

        /// <summary>
        /// Record layout: a 4-byte id, two length-prefixed strings and a 4-byte Next. Neither
        /// string is turned into null when empty.
        /// </summary>
        public static StoryTalksLO ParseData(BinaryReader br)
        {
            StoryTalksLO ret = new StoryTalksLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            ret.Content = br.ReadString();
            ret.Next = br.ReadInt32();
            return ret;
        }

        public static Dictionary<int, StoryTalksLO> Dictionary { get; private set; }
        /// <summary>
        /// The table is created once and reused, so a repeated id, in one stream or a later call,
        /// makes Add throw.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, StoryTalksLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                StoryTalksLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// Returns null when Parse has not run or the id is absent.
        /// </summary>
        public static StoryTalksLO Get(int id)
        {
            StoryTalksLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, StoryTalksLO> Get()
        {
            return Dictionary;
        }
    }
}
