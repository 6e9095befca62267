/*
 * Reads reward name records, keyed by a string id, from a binary stream into a static dictionary.
 * Get(id) and Get() read that dictionary after Parse has run.
 */
using System.IO;
using System.Collections.Generic;
namespace Reward
{
    public class RewardNameLO
    {
        public static readonly string urlKey = "Reward_RewardNameLO";
        public string id { get; private set; }
        public string Name { get; private set; }

        public static RewardNameLO ParseData(BinaryReader br)
        {
            RewardNameLO back = new RewardNameLO();
            back.id = br.ReadString();
            // An empty id becomes null, and Dictionary.Add throws ArgumentNullException on a null
            // key, so every record needs a non-empty id.
            if (string.IsNullOrEmpty(back.id)) back.id = null;
            back.Name = br.ReadString();
            // Name is either null or non-empty.
            if (string.IsNullOrEmpty(back.Name)) back.Name = null;
            return back;
        }

        public static Dictionary<string, RewardNameLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                Dictionary = new Dictionary<string, RewardNameLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = RewardNameLO.ParseData(br);
                Dictionary.Add(item.id, item);
            }
        }

        public static RewardNameLO Get(string id)
        {
            RewardNameLO back = null;
            if(Dictionary == null) return null;
            // TryGetValue throws on a null id, and an unknown id returns null.
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<string, RewardNameLO> Get()
        {
            return Dictionary;
        }
    }
}
