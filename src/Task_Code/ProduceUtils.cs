/// <summary>
/// Maps each ProduceType to the Chinese label shown for it: raw material, processed good,
/// commodity, each weapon and equipment slot, and research.
/// </summary>
public class ProduceUtils
{
    public static string GetTypeName(ProduceType type)
    {
        switch (type)
        {
            case ProduceType.Material:
                return "材料";
            case ProduceType.Process:
                return "加工品";
            case ProduceType.Commodity:
                return "商品";
            case ProduceType.MeleeWeapon:
                return "近战武器";
            case ProduceType.RangeWeapon:
                return "远程武器";
            case ProduceType.Hat:
                return "帽子";
            case ProduceType.Coat:
                return "衣服";
            case ProduceType.Glove:
                return "手套";
            case ProduceType.Shoe:
                return "鞋";
            case ProduceType.Necklace:
                return "项链";
            case ProduceType.Ring:
                return "戒指";
            case ProduceType.Research:
                return "研究";
            // Any value without a case here falls back to the generic label.
            default:
                return "通用";
        }
    }
}
