/*
 * Builds preset character records from a binary stream and keeps them in a static table keyed by
 * id. Each record holds strings, a sex enum parsed by name, two Int64 amounts and three id lists,
 * read strictly in declaration order. Every text field that arrives empty is stored as null. Each
 * list with a count of zero or less is also stored as null, so readers must null-check both. Parse
 * adds to the table across calls, and Get returns null for an unknown id or before loading.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class CustomActorLO
    {
        public static readonly String urlKey = "Actor_CustomActorLO";
        /// <summary>ID</summary>
        public int id { get; private set; }
        /// <summary>名字</summary>
        public String Name { get; private set; }
        /// <summary>描述</summary>
        public String Nice { get; private set; }
        /// <summary>性别</summary>
        public SexType Sex { get; private set; }
        /// <summary>样式</summary>
        public String Style { get; private set; }
        /// <summary>金币</summary>
        public long Gold { get; private set; }
        /// <summary>道具</summary>
        public long Materials { get; private set; }
        /// <summary>基础属性</summary>
        public String BasePro { get; private set; }
        /// <summary>成长依赖属性</summary>
        public String GrowPro { get; private set; }
        /// <summary>装备</summary>
        public List<int> Equips { get; private set; }
        /// <summary>特性</summary>
        public List<int> Natures { get; private set; }
        /// <summary>技能</summary>
        public List<int> Skills { get; private set; }

        public static CustomActorLO ParseData(BinaryReader br)
        {
            CustomActorLO ret = new CustomActorLO();
            ret.id = br.ReadInt32();
            ret.Name = br.ReadString();
            if (String.IsNullOrEmpty(ret.Name))
            {
                ret.Name = null;
            }
            ret.Nice = br.ReadString();
            if (String.IsNullOrEmpty(ret.Nice))
            {
                ret.Nice = null;
            }
            // Enum.Parse throws ArgumentException if the stored name matches no SexType member.
            ret.Sex = (SexType)Enum.Parse(typeof(SexType), br.ReadString());
            ret.Style = br.ReadString();
            if (String.IsNullOrEmpty(ret.Style))
            {
                ret.Style = null;
            }
            // Gold and Materials are 8-byte Int64 values, so the stream must hold 16 bytes at this
            // point.
            ret.Gold = br.ReadInt64();
            ret.Materials = br.ReadInt64();
            ret.BasePro = br.ReadString();
            if (String.IsNullOrEmpty(ret.BasePro))
            {
                ret.BasePro = null;
            }
            ret.GrowPro = br.ReadString();
            if (String.IsNullOrEmpty(ret.GrowPro))
            {
                ret.GrowPro = null;
            }
            // A count of 3 followed by 10, 20 and 30 gives a three-item list. A count of 0 leaves
            // Equips null and reads no further bytes for it.
            List<int> EquipsTemp = null;
            int EquipsLength = br.ReadInt32();
            if (EquipsLength > 0)
            {
                EquipsTemp = new List<int>();
                for (int idx = 0; idx < EquipsLength; ++idx)
                {
                    EquipsTemp.Add(br.ReadInt32());
                }
            }
            ret.Equips = EquipsTemp;
            List<int> NaturesTemp = null;
            int NaturesLength = br.ReadInt32();
            if (NaturesLength > 0)
            {
                NaturesTemp = new List<int>();
                for (int idx = 0; idx < NaturesLength; ++idx)
                {
                    NaturesTemp.Add(br.ReadInt32());
                }
            }
            ret.Natures = NaturesTemp;
            List<int> SkillsTemp = null;
            // Skills is the last field, so after this loop the reader sits at the start of the
            // next record.
            int SkillsLength = br.ReadInt32();
            if (SkillsLength > 0)
            {
                SkillsTemp = new List<int>();
                for (int idx = 0; idx < SkillsLength; ++idx)
                {
                    SkillsTemp.Add(br.ReadInt32());
                }
            }
            ret.Skills = SkillsTemp;
            return ret;
        }

        public static Dictionary<int, CustomActorLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, CustomActorLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                CustomActorLO data = ParseData(br);
                // A duplicate id throws ArgumentException and stops the rest of the load, but the
                // rows added before it stay in the table.
                Dictionary.Add(data.id, data);
            }
        }
        public static CustomActorLO Get(int id)
        {
            CustomActorLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        /// <summary>
        /// Returns the live table, not a copy, so changes made through it affect every later Get.
        /// It is null until Parse first runs.
        /// </summary>
        public static Dictionary<int, CustomActorLO> Get()
        {
            return Dictionary;
        }
    }
}
