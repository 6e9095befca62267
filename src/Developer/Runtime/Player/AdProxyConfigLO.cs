/*
 * Loads ad proxy settings from a binary stream into a static table keyed by id. Each record pairs
 * a platform and a proxy kind, both parsed from stored enum names, with a priority and two
 * optional strings. Parse reads the record count, then calls ParseData for each record, and the
 * Get overloads read the table it fills.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Player
{
    public class AdProxyConfigLO
    {
        public static readonly String urlKey = "Player_AdProxyConfigLO";
        public int id { get; private set; }
        public AppPlatformType PlatformType { get; private set; }
        public AdProxyType AdProxyType { get; private set; }
        /// <summary>
        /// Priority is stored as read; nothing in this class sorts or compares by it.
        /// </summary>
        public int Priority { get; private set; }
        public String Stage { get; private set; }
        public String ProxyId { get; private set; }

        public static AdProxyConfigLO ParseData(BinaryReader br)
        {
            AdProxyConfigLO ret = new AdProxyConfigLO();
            ret.id = br.ReadInt32();
            // Two enum names are read back to back, platform first and proxy type second. An
            // unknown name in either throws ArgumentException.
            ret.PlatformType = (AppPlatformType)Enum.Parse(typeof(AppPlatformType), br.ReadString());
            ret.AdProxyType = (AdProxyType)Enum.Parse(typeof(AdProxyType), br.ReadString());
            ret.Priority = br.ReadInt32();
            ret.Stage = br.ReadString();
            // Stage and ProxyId become null when stored empty, so a missing value shows up as null
            // rather than "".
            if (String.IsNullOrEmpty(ret.Stage))
            {
                ret.Stage = null;
            }
            ret.ProxyId = br.ReadString();
            if (String.IsNullOrEmpty(ret.ProxyId))
            {
                ret.ProxyId = null;
            }
            return ret;
        }

        public static Dictionary<int, AdProxyConfigLO> Dictionary { get; private set; }
        /// <summary>
        /// If a later record throws, the records already added stay in the table.
        /// </summary>
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, AdProxyConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                AdProxyConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static AdProxyConfigLO Get(int id)
        {
            AdProxyConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, AdProxyConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
