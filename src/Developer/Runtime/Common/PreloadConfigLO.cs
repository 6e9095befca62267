/*
 * Loads resource-preload rows from a binary stream into a static id-keyed table. Each row is an
 * Int32 id, a ResourceType name, a folder and a resource name. Parse may be called more than once
 * and adds to the same table, and Get returns null until it has run.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    public class PreloadConfigLO
    {
        public static readonly String urlKey = "Common_PreloadConfigLO";
        /// <summary>ID</summary>
        public int id { get; private set; }
        /// <summary>类型</summary>
        public ResourceType Type { get; private set; }
        /// <summary>资源文件夹</summary>
        public String Folder { get; private set; }
        /// <summary>资源名字</summary>
        public String Name { get; private set; }

        public static PreloadConfigLO ParseData(BinaryReader br)
        {
            PreloadConfigLO ret = new PreloadConfigLO();
            ret.id = br.ReadInt32();
            // The type is stored as an enum member name. A name that is not a ResourceType member
            // throws ArgumentException and stops the load.
            ret.Type = (ResourceType)Enum.Parse(typeof(ResourceType), br.ReadString());
            ret.Folder = br.ReadString();
            // Empty folder or name strings become null, so consumers see null, not "", for a
            // missing path part.
            if (String.IsNullOrEmpty(ret.Folder))
            {
                ret.Folder = null;
            }
            ret.Name = br.ReadString();
            if (String.IsNullOrEmpty(ret.Name))
            {
                ret.Name = null;
            }
            return ret;
        }

        public static Dictionary<int, PreloadConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, PreloadConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                PreloadConfigLO data = ParseData(br);
                // A duplicate id throws, and the rows parsed earlier in the same call stay in the
                // table.
                Dictionary.Add(data.id, data);
            }
        }
        public static PreloadConfigLO Get(int id)
        {
            PreloadConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, PreloadConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
