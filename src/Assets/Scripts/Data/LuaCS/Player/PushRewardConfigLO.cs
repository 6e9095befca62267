/*
 * Reads push reward records from a binary stream into a static dictionary keyed by id. Parse reads
 * a count and calls ParseData once per record. ParseData reads two enum names, several strings,
 * two floats and an int list in a fixed order, and that order must match the stream exactly. After
 * loading, Get(id) returns one record and Get() returns the whole dictionary.
 */
using System.IO;
using System.Collections.Generic;
namespace Player
{
    public class PushRewardConfigLO
    {
        public static readonly string urlKey = "Player_PushRewardConfigLO";
        public int id { get; private set; }
        public PushRewardType TriggerType { get; private set; }

        public string Parser { get; private set; }

        public string UnlockCondition { get; private set; }

        public float StartTime { get; private set; }

        public string Args { get; private set; }

        public float CoolTime { get; private set; }

        public List<int> RandomStore { get; private set; }

        public string SID { get; private set; }

        public string Texture { get; private set; }

        public string Desc { get; private set; }

        public AdStageType AdStageType { get; private set; }

        public static PushRewardConfigLO ParseData(BinaryReader br)
        {
            PushRewardConfigLO back = new PushRewardConfigLO();
            back.id = br.ReadInt32();
            {
                // The enum fields are stored as member names, and Enum.Parse throws if the text
                // matches no member, which ends the load.
                PushRewardType result = (PushRewardType)System.Enum.Parse(typeof(PushRewardType), br.ReadString());
                back.TriggerType = result;
            }
            back.Parser = br.ReadString();
            // Parser, UnlockCondition, Args, SID, Texture and Desc each turn an empty string into
            // null, so each is null or non-empty.
            if (string.IsNullOrEmpty(back.Parser)) back.Parser = null;
            back.UnlockCondition = br.ReadString();
            if (string.IsNullOrEmpty(back.UnlockCondition)) back.UnlockCondition = null;
            back.StartTime = br.ReadSingle();
            back.Args = br.ReadString();
            if (string.IsNullOrEmpty(back.Args)) back.Args = null;
            back.CoolTime = br.ReadSingle();
            {
                List<int> array = null;
                int length = br.ReadInt32();
                // RandomStore stays null, not empty, when the stored length is zero or less, so
                // callers must check it before iterating.
                if(length > 0)
                {
                    array = new List<int>();
                    for (int i = 0; i < length; i++)
                    {
                        array.Add(br.ReadInt32());
                    }
                }
                back.RandomStore = array;
            }
            back.SID = br.ReadString();
            if (string.IsNullOrEmpty(back.SID)) back.SID = null;
            back.Texture = br.ReadString();
            if (string.IsNullOrEmpty(back.Texture)) back.Texture = null;
            back.Desc = br.ReadString();
            if (string.IsNullOrEmpty(back.Desc)) back.Desc = null;
            {
                // AdStageType is the last field of each record, and the next record's id follows
                // directly after it.
                AdStageType result = (AdStageType)System.Enum.Parse(typeof(AdStageType), br.ReadString());
                back.AdStageType = result;
            }
            return back;
        }

        public static Dictionary<int, PushRewardConfigLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            if(Dictionary == null)
            {
                // The dictionary is made once and reused, so a second Parse adds to it and throws
                // on any id already present.
                Dictionary = new Dictionary<int, PushRewardConfigLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = PushRewardConfigLO.ParseData(br);
                Dictionary.Add(item.id, item);
            }
        }

        public static PushRewardConfigLO Get(int id)
        {
            PushRewardConfigLO back = null;
            if(Dictionary == null) return null;
            // Returns null both when nothing has been parsed and when the id is absent.
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, PushRewardConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
