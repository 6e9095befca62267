/*
 * Reads cave group records from a binary stream into a static dictionary keyed by id. Parse reads
 * a count and then one record per step, and Get looks records up afterwards.
 */
using System.IO;
using System.Collections.Generic;
namespace Map
{
    public class CaveGroupConfigLO
    {
        public static readonly string urlKey = "Map_CaveGroupConfigLO";
        public int id { get; private set; }
        public int Position { get; private set; }

        public List<int> EnemyWaves { get; private set; }

        public int Reward { get; private set; }

        public static CaveGroupConfigLO ParseData(BinaryReader br)
        {
            CaveGroupConfigLO back = new CaveGroupConfigLO();
            back.id = br.ReadInt32();
            back.Position = br.ReadInt32();
            {
                // EnemyWaves is always a list and never null, because a length of zero or less
                // skips the loop and leaves it empty.
                List<int> array = new List<int>();
                int length = br.ReadInt32();
                for (int i = 0; i < length; i++)
                {
                    array.Add(br.ReadInt32());
                }

                back.EnemyWaves = array;
            }
            back.Reward = br.ReadInt32();
            return back;
        }

        public static Dictionary<int, CaveGroupConfigLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                Dictionary = new Dictionary<int, CaveGroupConfigLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = CaveGroupConfigLO.ParseData(br);
                // Throws on a repeated id, including an id loaded by an earlier Parse call, since
                // the dictionary is kept.
                Dictionary.Add(item.id, item);
            }
        }

        public static CaveGroupConfigLO Get(int id)
        {
            CaveGroupConfigLO back = null;
            // Null before Parse or for an unknown id.
            if(Dictionary == null) return null;
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, CaveGroupConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
