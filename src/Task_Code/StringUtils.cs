/*
 * Formats numbers and strings for display: abbreviating large values with K or M, grouping digits
 * with a separator, and measuring text width with non-ASCII characters counting double.
 */
using System.Text;

public class StringUtils
{
    /// <summary>
    /// 数值显示，isSimple时一万以上显示为K，一百万以上显示为M
    /// </summary>
    public static string GetSimpleValue(int value, bool showSign = false, bool isSimple = true)
    {
        string str;
        int abs = value < 0 ? -value : value;
        if (isSimple && abs >= 1000000)
        {
            // "0.#" keeps at most one decimal and drops a trailing .0: 2500000 gives 2.5M and
            // 3000000 gives 3M.
            str = (abs / 1000000f).ToString("0.#") + "M";
        }
        else if (isSimple && abs >= 10000)
        {
            // Values from 10000 to 999999 are shown in thousands: 12345 gives 12.3K, while 9999
            // stays 9999.
            str = (abs / 1000f).ToString("0.#") + "K";
        }
        else
        {
            str = abs.ToString();
        }
        if (value < 0)
        {
            return "-" + str;
        }
        // Zero never gets a sign; showSign only prefixes + to positive values.
        return showSign && value > 0 ? "+" + str : str;
    }

    /// <summary>
    /// 数值每三位加分隔符
    /// </summary>
    public static string GetMathValue(int value, string separator)
    {
        // Widens to long before negating, so int.MinValue does not overflow.
        string digits = (value < 0 ? -(long)value : value).ToString();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < digits.Length; i++)
        {
            // A separator goes before each digit that still has a multiple of three digits to its
            // right: 1234567 with "," gives 1,234,567.
            if (i > 0 && (digits.Length - i) % 3 == 0)
            {
                sb.Append(separator);
            }
            sb.Append(digits[i]);
        }
        return value < 0 ? "-" + sb : sb.ToString();
    }

    public static string ReplaceStr(string src, string key, string value)
    {
        return src.Replace(key, value);
    }

    /// <summary>
    /// 字符长度，非ASCII字符按2计
    /// </summary>
    public static int GetASCIILen(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }
        int len = 0;
        foreach (char c in str)
        {
            // Chars are UTF-16 units, so a character outside the Basic Multilingual Plane is
            // stored as two units and counts as 4.
            len += c < 128 ? 1 : 2;
        }
        return len;
    }
}
