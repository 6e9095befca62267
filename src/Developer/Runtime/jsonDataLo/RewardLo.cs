/*
 * Reads one reward record from a binary stream in a fixed order: the type as a RewardType member
 * name string, then the code and the amount as 32-bit integers.
 */
using System;
using System.IO;

namespace jsonDataLo
{
    public class RewardLo
    {
        /// <summary>奖励类型</summary>
        public RewardType Type { get; set; }
        /// <summary>编号</summary>
        public int Code { get; set; }
        /// <summary>数量</summary>
        public int Amount { get; set; }

        public static RewardLo ParseData(BinaryReader br)
        {
            RewardLo ret = new RewardLo();
            // Enum.Parse throws for a name that RewardType does not define.
            ret.Type = (RewardType)Enum.Parse(typeof(RewardType), br.ReadString());
            ret.Code = br.ReadInt32();
            ret.Amount = br.ReadInt32();
            return ret;
        }
    }
}
