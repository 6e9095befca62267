/*
 * Loads condition rows keyed by a string id from a binary stream into a static table. Each row
 * carries a list of behaviour enum names, a single item type name, a description and three string
 * lists, all read in that fixed order. Lists with a count of zero or less come back null, not
 * empty. Empty id or description strings become null. Lookups use the string id and return null
 * before Parse has run or when the id is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Items;

namespace Actor
{
    public class IdeaConfigLO
    {
        public static readonly String urlKey = "Actor_IdeaConfigLO";
        /// <summary>ID</summary>
        public String id { get; private set; }
        /// <summary>心情趋向</summary>
        public List<BehaviourType> Behaviours { get; private set; }
        /// <summary>触发目标类型</summary>
        public ItemType ItemType { get; private set; }
        /// <summary>条件描述</summary>
        public String Desc { get; private set; }
        /// <summary>触发心情</summary>
        public List<String> TriggerFeel { get; private set; }
        /// <summary>心情良好</summary>
        public List<String> FeelGood { get; private set; }
        /// <summary>心情糟糕</summary>
        public List<String> FeelBad { get; private set; }

        public static IdeaConfigLO ParseData(BinaryReader br)
        {
            IdeaConfigLO ret = new IdeaConfigLO();
            ret.id = br.ReadString();
            // An empty id becomes null, and Parse's Dictionary.Add then throws
            // ArgumentNullException for that row.
            if (String.IsNullOrEmpty(ret.id))
            {
                ret.id = null;
            }
            List<BehaviourType> BehavioursTemp = null;
            int BehavioursLength = br.ReadInt32();
            if (BehavioursLength > 0)
            {
                BehavioursTemp = new List<BehaviourType>();
                for (int idx = 0; idx < BehavioursLength; ++idx)
                {
                    // Each element is converted by name, so an unknown behaviour name throws
                    // partway through the list and leaves the stream in the middle of the row.
                    BehaviourType Behaviours_Element = (BehaviourType)Enum.Parse(typeof(BehaviourType), br.ReadString());
                    BehavioursTemp.Add(Behaviours_Element);
                }
            }
            ret.Behaviours = BehavioursTemp;
            // The item type is read as a member name of the ItemType enum from the Items
            // namespace.
            ret.ItemType = (ItemType)Enum.Parse(typeof(ItemType), br.ReadString());
            ret.Desc = br.ReadString();
            if (String.IsNullOrEmpty(ret.Desc))
            {
                ret.Desc = null;
            }
            List<String> TriggerFeelTemp = null;
            int TriggerFeelLength = br.ReadInt32();
            if (TriggerFeelLength > 0)
            {
                TriggerFeelTemp = new List<String>();
                for (int idx = 0; idx < TriggerFeelLength; ++idx)
                {
                    // List entries are kept as read, so an empty entry stays an empty string,
                    // unlike the id and Desc fields.
                    TriggerFeelTemp.Add(br.ReadString());
                }
            }
            ret.TriggerFeel = TriggerFeelTemp;
            List<String> FeelGoodTemp = null;
            int FeelGoodLength = br.ReadInt32();
            if (FeelGoodLength > 0)
            {
                FeelGoodTemp = new List<String>();
                for (int idx = 0; idx < FeelGoodLength; ++idx)
                {
                    FeelGoodTemp.Add(br.ReadString());
                }
            }
            ret.FeelGood = FeelGoodTemp;
            List<String> FeelBadTemp = null;
            int FeelBadLength = br.ReadInt32();
            if (FeelBadLength > 0)
            {
                FeelBadTemp = new List<String>();
                for (int idx = 0; idx < FeelBadLength; ++idx)
                {
                    FeelBadTemp.Add(br.ReadString());
                }
            }
            ret.FeelBad = FeelBadTemp;
            return ret;
        }

        public static Dictionary<String, IdeaConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<String, IdeaConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                IdeaConfigLO data = ParseData(br);
                // A second row with the same id throws here, and so does a second Parse call over
                // the same data.
                Dictionary.Add(data.id, data);
            }
        }
        /// <summary>
        /// Once the table exists, passing null throws ArgumentNullException from TryGetValue.
        /// Before Parse has run, it returns null instead.
        /// </summary>
        public static IdeaConfigLO Get(String id)
        {
            IdeaConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<String, IdeaConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
