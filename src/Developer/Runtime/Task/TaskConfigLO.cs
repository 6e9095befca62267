/*
 * Loads task definitions from a binary stream into a static table keyed by id. ParseData reads a
 * name, a Parent number, a focus flag, two optional condition strings, a counted list of RewardLo
 * records and a description, in that order. Name and Desc keep their raw strings and pass through
 * LaMgr.GetLa when read. Parse reads a count and repeats ParseData, and the Get overloads read the
 * table it fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using jsonDataLo;

namespace Task
{
    public class TaskConfigLO
    {
        public static readonly String urlKey = "Task_TaskConfigLO";
        public int id { get; private set; }
        private String m_Name;
        public String Name
        {
            get { return LaMgr.GetLa(m_Name); }
            private set { m_Name = value; }
        }
        public int Parent { get; private set; }
        public bool IsFocus { get; private set; }
        public String DrawCondition { get; private set; }
        public String CompleteCondition { get; private set; }
        /// <summary>
        /// Rewards is null, not empty, when the stored count is zero or less.
        /// </summary>
        public List<RewardLo> Rewards { get; private set; }
        private String m_Desc;
        public String Desc
        {
            get { return LaMgr.GetLa(m_Desc); }
            private set { m_Desc = value; }
        }

        /// <summary>
        /// Field order must match the stream exactly. A misread length prefix shifts every later
        /// field and record.
        /// </summary>
        public static TaskConfigLO ParseData(BinaryReader br)
        {
            TaskConfigLO ret = new TaskConfigLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            ret.Parent = br.ReadInt32();
            // Takes one byte, and any nonzero value is true.
            ret.IsFocus = br.ReadBoolean();
            // Empty condition strings become null, so callers test for null alone.
            ret.DrawCondition = br.ReadString();
            if (String.IsNullOrEmpty(ret.DrawCondition))
            {
                ret.DrawCondition = null;
            }
            ret.CompleteCondition = br.ReadString();
            if (String.IsNullOrEmpty(ret.CompleteCondition))
            {
                ret.CompleteCondition = null;
            }
            List<RewardLo> RewardsTemp = null;
            // Example: a length of 2 calls RewardLo.ParseData twice before Desc is read.
            int RewardsLength = br.ReadInt32();
            if (RewardsLength > 0)
            {
                RewardsTemp = new List<RewardLo>();
                for (int idx = 0; idx < RewardsLength; ++idx)
                {
                    RewardsTemp.Add(RewardLo.ParseData(br));
                }
            }
            ret.Rewards = RewardsTemp;
            ret.Desc = br.ReadString();
            return ret;
        }

        public static Dictionary<int, TaskConfigLO> Dictionary { get; private set; }
        /// <summary>
        /// Records accumulate across calls, and a duplicate id throws ArgumentException after the
        /// earlier records are already stored.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, TaskConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                TaskConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static TaskConfigLO Get(int id)
        {
            TaskConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, TaskConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
