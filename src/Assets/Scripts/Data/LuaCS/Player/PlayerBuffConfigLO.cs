/*
 * Reads player buff records from a binary stream into a static dictionary keyed by id. Each record
 * carries scalar fields and two maps from PlayerBuffType, one to an int and one to a float. These
 * are read in a fixed order that must match the bytes in the stream. Get(id) and Get() read the
 * dictionary that Parse fills and return null before the first Parse.
 */
using System.IO;
using System.Collections.Generic;
namespace Player
{
    public class PlayerBuffConfigLO
    {
        public static readonly string urlKey = "Player_PlayerBuffConfigLO";
        public int id { get; private set; }
        public string Name { get; private set; }

        public float Time { get; private set; }

        public float TimeLimit { get; private set; }

        public bool IsOverly { get; private set; }

        public string Texture { get; private set; }

        public Dictionary<PlayerBuffType, int> ProFix { get; private set; }

        public Dictionary<PlayerBuffType, float> ProFixRate { get; private set; }

        public string Desc { get; private set; }

        public static PlayerBuffConfigLO ParseData(BinaryReader br)
        {
            PlayerBuffConfigLO back = new PlayerBuffConfigLO();
            back.id = br.ReadInt32();
            back.Name = br.ReadString();
            // Empty strings for Name, Texture and Desc become null, so each of these is either
            // null or non-empty.
            if (string.IsNullOrEmpty(back.Name)) back.Name = null;
            back.Time = br.ReadSingle();
            back.TimeLimit = br.ReadSingle();
            back.IsOverly = br.ReadBoolean();
            back.Texture = br.ReadString();
            if (string.IsNullOrEmpty(back.Texture)) back.Texture = null;
            {
                // Each entry is an enum name followed by a 4-byte int, so a count of 2 reads name,
                // int, name, int. The map is never null, and it is empty when the count is zero or
                // less.
                Dictionary<PlayerBuffType, int> vals = new Dictionary<PlayerBuffType, int>();
                int length = br.ReadInt32();
                for(int i = 0; i < length; i++)
                {
                    // Enum.Parse throws on a name that is not a PlayerBuffType member, and Add
                    // throws if the same key appears twice in one map.
                    PlayerBuffType key = (PlayerBuffType)System.Enum.Parse(typeof(PlayerBuffType), br.ReadString());
                    vals.Add(key, br.ReadInt32());
                }
                back.ProFix = vals;
            }
            {
                Dictionary<PlayerBuffType, float> vals = new Dictionary<PlayerBuffType, float>();
                int length = br.ReadInt32();
                for(int i = 0; i < length; i++)
                {
                    PlayerBuffType key = (PlayerBuffType)System.Enum.Parse(typeof(PlayerBuffType), br.ReadString());
                    // Same layout as ProFix, but each value is a 4-byte float read with
                    // ReadSingle.
                    vals.Add(key, br.ReadSingle());
                }
                back.ProFixRate = vals;
            }
            back.Desc = br.ReadString();
            if (string.IsNullOrEmpty(back.Desc)) back.Desc = null;
            return back;
        }

        public static Dictionary<int, PlayerBuffConfigLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                // The dictionary is kept across calls, so loading the same ids again throws on
                // Add.
                Dictionary = new Dictionary<int, PlayerBuffConfigLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = PlayerBuffConfigLO.ParseData(br);
                Dictionary.Add(item.id, item);
            }
        }

        public static PlayerBuffConfigLO Get(int id)
        {
            PlayerBuffConfigLO back = null;
            if(Dictionary == null) return null;
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, PlayerBuffConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
