/*
 * Reads reward table records from a binary stream into a static dictionary keyed by id. Each
 * record holds a flat list of RewardLo entries and two lists of maps, one keyed by int and one
 * keyed by float. Each RewardLo is read by RewardLo.ParseData from the same stream. Parse must run
 * first, and then Get(id) or Get() can be used.
 */
using System.IO;
using System.Collections.Generic;
using jsonDataLo;
namespace Reward
{
    public class LO
    {
        public static readonly string urlKey = "Reward_LO";
        public int id { get; private set; }
        public List<RewardLo> BaseRewards { get; private set; }

        public List<Dictionary<int,RewardLo>> OnceRandomRewards { get; private set; }

        public List<Dictionary<float,RewardLo>> TimesRandomRewards { get; private set; }

        public static LO ParseData(BinaryReader br)
        {
            LO back = new LO();
            back.id = br.ReadInt32();
            {
                // All three collections are always created, so an empty list, not null, means a
                // stored length of zero or less.
                List<RewardLo> array = new List<RewardLo>();
                int length = br.ReadInt32();
                for (int i = 0; i < length; i++)
                {
                    array.Add(RewardLo.ParseData(br));
                }

                back.BaseRewards = array;
            }
            {
                // Each outer entry is a count followed by that many key and RewardLo pairs. For
                // example, an outer length of 2 with counts 1 and 3 yields two maps holding 1 and
                // 3 entries.
                List<Dictionary<int,RewardLo>> array = new List<Dictionary<int,RewardLo>>();
                int length = br.ReadInt32();
                for (int i = 0; i < length; i++)
                {
                    Dictionary<int,RewardLo> item = new Dictionary<int,RewardLo>();
                    int count = br.ReadInt32();
                    for (int k = 0; k < count; k++)
                    {
                        item.Add(br.ReadInt32(), RewardLo.ParseData(br));
                    }
                    array.Add(item);
                }

                back.OnceRandomRewards = array;
            }
            {
                List<Dictionary<float,RewardLo>> array = new List<Dictionary<float,RewardLo>>();
                int length = br.ReadInt32();
                for (int i = 0; i < length; i++)
                {
                    Dictionary<float,RewardLo> item = new Dictionary<float,RewardLo>();
                    int count = br.ReadInt32();
                    for (int k = 0; k < count; k++)
                    {
                        // Keys are read with ReadSingle and compared as exact float values, and a
                        // repeated key within one map makes Add throw.
                        item.Add(br.ReadSingle(), RewardLo.ParseData(br));
                    }
                    array.Add(item);
                }

                back.TimesRandomRewards = array;
            }
            return back;
        }

        public static Dictionary<int, LO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                Dictionary = new Dictionary<int, LO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = LO.ParseData(br);
                Dictionary.Add(item.id, item);
            }
        }

        public static LO Get(int id)
        {
            LO back = null;
            // Null before Parse or for an unknown id.
            if(Dictionary == null) return null;
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, LO> Get()
        {
            return Dictionary;
        }
    }
}
