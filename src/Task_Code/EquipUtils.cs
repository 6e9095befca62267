/*
 * Builds the multi-line tooltip text for an item from its static data: the name colored by
 * quality, one line per property bonus, and the description.
 */
using System.Text;

public class EquipUtils
{
    /// <summary>
    /// 装备提示：名字(按品质着色)、属性加成、描述
    /// </summary>
    public static string GetEquipTooltip(ItemVoData data)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(ColorUtils.SetTextColor(data.Lo.Name, QualityUtils.GetColor(data.Lo.Quality)));
        if (data.Lo.Pro != null)
        {
            foreach (var pro in data.Lo.Pro)
            {
                // Non-negative values get a plus sign and negatives keep their minus: 5 gives "+5"
                // and -2 gives "-2".
                sb.Append("\n").Append(ActorProUtils.GetTypeName(pro.Key)).Append(pro.Value >= 0 ? "+" : "").Append(pro.Value);
            }
        }
        if (!string.IsNullOrEmpty(data.Lo.Desc))
        {
            sb.Append("\n").Append(data.Lo.Desc);
        }
        return sb.ToString();
    }
}
