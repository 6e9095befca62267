using System;
using System.Collections.Generic;
using System.IO;

namespace Actor
{
    public class MonsterTemplateConfigLO
    {
        public static readonly String urlKey = "Actor_MonsterTemplateConfigLO";
        public int id { get; private set; }
        public String SkinPath { get; private set; }
        public bool IsReverse { get; private set; }
        public float AtkRange { get; private set; }
        public List<int> Natures { get; private set; }

        public static MonsterTemplateConfigLO ParseData(BinaryReader br)
        {
            MonsterTemplateConfigLO ret = new MonsterTemplateConfigLO();
            ret.id = br.ReadInt32();
            ret.SkinPath = br.ReadString();
            if (String.IsNullOrEmpty(ret.SkinPath))
            {
                ret.SkinPath = null;
            }
            ret.IsReverse = br.ReadBoolean();
            ret.AtkRange = br.ReadSingle();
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
            return ret;
        }

        public static Dictionary<int, MonsterTemplateConfigLO> Dictionary { get; private set; }
        public static void Parse(BinaryReader br)
        {
            if (Dictionary == null)
            {
                Dictionary = new Dictionary<int, MonsterTemplateConfigLO>();
            }
            int count = br.ReadInt32();
            for (int idx = 0; idx < count; ++idx)
            {
                MonsterTemplateConfigLO data = ParseData(br);
                Dictionary.Add(data.id, data);
            }
        }
        public static MonsterTemplateConfigLO Get(int id)
        {
            MonsterTemplateConfigLO ret = null;
            if (Dictionary != null && Dictionary.TryGetValue(id, out ret))
            {
                return ret;
            }
            return null;
        }
        public static Dictionary<int, MonsterTemplateConfigLO> Get()
        {
            return Dictionary;
        }
    }
}
