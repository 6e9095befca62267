/*
 * Loads a table of building records from a binary stream and keeps them in a static dictionary
 * keyed by id. Parse reads a record count and then calls ParseData once per record. The stream
 * must hold the fields in exactly the order ParseData reads them, because one wrong read shifts
 * every later field. Get(id) and Get() return data only after Parse has run, and repeated Parse
 * calls add to the same dictionary.
 */
using System.IO;
using System.Collections.Generic;
namespace Map
{
    public class BuildConfigLO
    {
        public static readonly string urlKey = "Map_BuildConfigLO";
        public int id { get; private set; }
        private string m_Name;
        /// <summary>
        /// Stores the raw string read from the stream, and every read of Name passes it through
        /// LaMgr.GetLa instead of returning it directly.
        /// </summary>
        public string Name { get { return LaMgr.GetLa(m_Name); } private set{m_Name = value;}}
        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool IsDismantle { get; private set; }

        public bool IsMove { get; private set; }

        public BuildPageType PageType { get; private set; }

        public int Sort { get; private set; }

        public int BuildCost { get; private set; }

        public int ResearchCost { get; private set; }

        public int MaintainCost { get; private set; }

        public int Capacity { get; private set; }

        public BuildType Type { get; private set; }

        public List<int> Produces { get; private set; }

        public List<int> Parents { get; private set; }

        public string PrefabName { get; private set; }

        private string m_Desc;
        public string Desc { get { return LaMgr.GetLa(m_Desc); } private set{m_Desc = value;}}

        public string Panel { get; private set; }

        public bool IsRepair { get; private set; }

        public bool IsConnectRoad { get; private set; }

        public static BuildConfigLO ParseData(BinaryReader br)
        {
            BuildConfigLO back = new BuildConfigLO();
            back.id = br.ReadInt32();
            back.Name = br.ReadString();
            back.Width = br.ReadInt32();
            back.Height = br.ReadInt32();
            back.IsDismantle = br.ReadBoolean();
            back.IsMove = br.ReadBoolean();
            {
                // The page type is stored as member text, and Enum.Parse throws if that text names
                // no BuildPageType member, which aborts the whole Parse call.
                BuildPageType result = (BuildPageType)System.Enum.Parse(typeof(BuildPageType), br.ReadString());
                back.PageType = result;
            }
            back.Sort = br.ReadInt32();
            back.BuildCost = br.ReadInt32();
            back.ResearchCost = br.ReadInt32();
            back.MaintainCost = br.ReadInt32();
            back.Capacity = br.ReadInt32();
            {
                BuildType result = (BuildType)System.Enum.Parse(typeof(BuildType), br.ReadString());
                back.Type = result;
            }
            {
                List<int> array = null;
                int length = br.ReadInt32();
                // A length of zero or less leaves Produces null rather than an empty list, so
                // callers must check for null. For example, a length of 3 reads the next 12 bytes
                // as three ints.
                if(length > 0)
                {
                    array = new List<int>();
                    for (int i = 0; i < length; i++)
                    {
                        array.Add(br.ReadInt32());
                    }
                }
                back.Produces = array;
            }
            {
                // Parents uses the same layout as Produces and is also null when the length is
                // zero or less.
                List<int> array = null;
                int length = br.ReadInt32();
                if(length > 0)
                {
                    array = new List<int>();
                    for (int i = 0; i < length; i++)
                    {
                        array.Add(br.ReadInt32());
                    }
                }
                back.Parents = array;
            }
            back.PrefabName = br.ReadString();
            // An empty string is stored as null, so PrefabName is either null or non-empty, and
            // Panel below follows the same rule.
            if (string.IsNullOrEmpty(back.PrefabName)) back.PrefabName = null;
            // Unlike PrefabName, Desc keeps an empty string as it is and goes through LaMgr.GetLa
            // on read.
            back.Desc = br.ReadString();
            back.Panel = br.ReadString();
            if (string.IsNullOrEmpty(back.Panel)) back.Panel = null;
            back.IsRepair = br.ReadBoolean();
            back.IsConnectRoad = br.ReadBoolean();
            return back;
        }

        public static Dictionary<int, BuildConfigLO> Dictionary { get; private set; }

        public static void Parse(BinaryReader br)
        {
            // The dictionary is created only once, so later Parse calls append to it, and
            // Dictionary.Add throws ArgumentException if a record repeats an id already loaded.
            if(Dictionary == null)
            {
                Dictionary = new Dictionary<int, BuildConfigLO>();
            }
            var length = br.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var item = BuildConfigLO.ParseData(br);
                Dictionary.Add(item.id, item);
            }
        }

        public static BuildConfigLO Get(int id)
        {
            BuildConfigLO back = null;
            // Returns null both before any Parse and for an unknown id, so a null result does not
            // tell those cases apart.
            if(Dictionary == null) return null;
            if(Dictionary.TryGetValue(id, out back))
            {
                return back;
            }
            return null;        
        }

        public static Dictionary<int, BuildConfigLO> Get()
        {
            // Returns the live dictionary itself, or null before Parse, so changes the caller
            // makes to it affect what Get(id) later sees.
            return Dictionary;
        }
    }
}
