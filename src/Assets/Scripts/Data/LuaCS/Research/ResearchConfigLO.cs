/*
 * Reads research records from a binary stream into a static dictionary keyed by id. Each record's
 * rewards are parsed by RewardLo.ParseData from the same stream. Parse reads a record count and
 * calls ParseData for each record. The field order in ParseData must match the stream exactly,
 * because RewardLo reads its own bytes in the middle of each record.
 */
using System.IO;
using System.Collections.Generic;
using jsonDataLo;

namespace Research
{
    public class ResearchConfigLO
    {
        public static readonly string urlKey = "Research_ResearchConfigLO";
        public int id { get; private set; }
        private string m_name;
        /// <summary>
        /// name and Desc store the raw text read and pass it through LaMgr.GetLa on every read,
        /// while LockDesc and UnlockCondition are returned as stored.
        /// </summary>
        public string name { get { return LaMgr.GetLa(m_name); } private set{m_name = value;}}
        public ResearchPageType PageType { get; private set; }

        public string UnlockCondition { get; private set; }

        public int Sort { get; private set; }

        public int Point { get; private set; }

        public List<RewardLo> Rewards { get; private set; }

        public string LockDesc { get; private set; }

        private string m_Desc;
        public string Desc { get { return LaMgr.GetLa(m_Desc); } private set{m_Desc = value;}}

        public static ResearchConfigLO ParseData(BinaryReader br)
        {
            ResearchConfigLO back = new ResearchConfigLO();
            back.id = br.ReadInt32();
            back.name = br.ReadString();
            {
                ResearchPageType result = (ResearchPageType)System.Enum.Parse(typeof(ResearchPageType), br.ReadString());
                back.PageType = result;
            }
            back.UnlockCondition = br.ReadString();
            // Empty text becomes null here and for LockDesc, but not for name or Desc.
            if (string.IsNullOrEmpty(back.UnlockCondition)) back.UnlockCondition = null;
            back.Sort = br.ReadInt32();
            back.Point = br.ReadInt32();
            {
                List<RewardLo> array = null;
                int length = br.ReadInt32();
                // Rewards is null, not an empty list, when the length is zero or less. With a
                // length of 2, two RewardLo entries are read back to back.
                if(length > 0)
                {
                    array = new List<RewardLo>();
                    for (int i = 0; i < length; i++)
                    {
                        array.Add(RewardLo.ParseData(br));
                    }
                }
                back.Rewards = array;
            }
            back.LockDesc = br.ReadString();
            if (string.IsNullOrEmpty(back.LockDesc)) back.LockDesc = null;
            back.Desc = br.ReadString();
            return back;
        }

        public static Dictionary<int, ResearchConfigLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                Dictionary = new Dictionary<int, ResearchConfigLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = ResearchConfigLO.ParseData(br);
                // Add throws on a repeated id, even across separate Parse calls, because the
                // dictionary is kept.
                Dictionary.Add(item.id, item);
            }
        }

        public static ResearchConfigLO Get(int id)
        {
            ResearchConfigLO back = null;
            if(Dictionary == null) return null;
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, ResearchConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
