/*
 * Reads reward records from a binary stream into a static dictionary keyed by id, using the same
 * byte layout as Reward.LO. That layout is a RewardLo list, then a list of int-keyed maps, then a
 * list of float-keyed maps, with each RewardLo read by RewardLo.ParseData. It differs in that an
 * outer length of zero or less leaves the collection null instead of empty. Parse must run before
 * Get(id) or Get() return anything.
 */
using System.IO;
using System.Collections.Generic;
using jsonDataLo;
namespace Reward
{
    public class RewardConfigLO
    {
        public static readonly string urlKey = "Reward_RewardConfigLO";
        public int id { get; private set; }
        public List<RewardLo> BaseRewards { get; private set; }

        public List<Dictionary<int,RewardLo>> OnceRandomRewards { get; private set; }

        public List<Dictionary<float,RewardLo>> TimesRandomRewards { get; private set; }

        public static RewardConfigLO ParseData(BinaryReader br)
        {
            RewardConfigLO back = new RewardConfigLO();
            back.id = br.ReadInt32();
            {
                List<RewardLo> array = null;
                int length = br.ReadInt32();
                // BaseRewards, OnceRandomRewards and TimesRandomRewards can each be null, so
                // callers must check each one before use.
                if(length > 0)
                {
                    array = new List<RewardLo>();
                    for (int i = 0; i < length; i++)
                    {
                        array.Add(RewardLo.ParseData(br));
                    }
                }
                back.BaseRewards = array;
            }
            {
                List<Dictionary<int,RewardLo>> array = null;
                int length = br.ReadInt32();
                if(length > 0)
                {
                    array = new List<Dictionary<int,RewardLo>>();
                    for (int i = 0; i < length; i++)
                    {
                        // An inner map is always created, so a count of zero gives an empty map in
                        // the list rather than a null entry.
                        Dictionary<int,RewardLo> item = new Dictionary<int,RewardLo>();
                        int count = br.ReadInt32();
                        for (int k = 0; k < count; k++)
                        {
                            // Keys and RewardLo records alternate in the stream, and Add throws if
                            // one map repeats a key.
                            item.Add(br.ReadInt32(), RewardLo.ParseData(br));
                        }
                        array.Add(item);
                    }
                }
                back.OnceRandomRewards = array;
            }
            {
                List<Dictionary<float,RewardLo>> array = null;
                int length = br.ReadInt32();
                if(length > 0)
                {
                    array = new List<Dictionary<float,RewardLo>>();
                    for (int i = 0; i < length; i++)
                    {
                        Dictionary<float,RewardLo> item = new Dictionary<float,RewardLo>();
                        int count = br.ReadInt32();
                        for (int k = 0; k < count; k++)
                        {
                            // Float keys match only on exact equality, so a lookup needs the same
                            // value that was stored.
                            item.Add(br.ReadSingle(), RewardLo.ParseData(br));
                        }
                        array.Add(item);
                    }
                }
                back.TimesRandomRewards = array;
            }
            return back;
        }

        public static Dictionary<int, RewardConfigLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                Dictionary = new Dictionary<int, RewardConfigLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = RewardConfigLO.ParseData(br);
                // The dictionary is kept between calls, so reloading the same ids throws on Add.
                Dictionary.Add(item.id, item);
            }
        }

        public static RewardConfigLO Get(int id)
        {
            RewardConfigLO back = null;
            if(Dictionary == null) return null;
            // Null before Parse or for an unknown id.
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, RewardConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
