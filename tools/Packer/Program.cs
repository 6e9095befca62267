/*
 * Tables are found by reflection, and each one's JSON rows are turned by FromJson into one
 * intermediate form: boxed primitives and enum values, List<object> for lists,
 * List<KeyValuePair<object, object>> for dictionaries, and an object[] of column values for each
 * record. Encode and Write turn that form into bytes. Verify runs the table's own ParseData over
 * those bytes, turns each parsed row back into the same form with FromClr, and passes a row only
 * when both forms encode to identical bytes. Main counts each failure and moves on to the next
 * table, and writes a table's .bytes only after Verify has passed for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

/// <summary>
/// 配置表打包工具。
/// 每张表(有静态 urlKey 与 Parse(BinaryReader) 的类)读取 [dir]/[urlKey].json(行对象数组)，
/// 按该类属性的声明顺序与类型写成 ParseData 读取的二进制，存为 [dir]/[urlKey].bytes；
/// 写完再用该类自己的 ParseData/Parse 读回，与源数据逐字节比较。
/// 编码: int/float/bool/long 原样，string 为 BinaryWriter 字符串，枚举写名字，
/// List 为数量+元素，Dictionary 为数量+(键,值)，RewardLo 之类的记录为其各属性。
/// JSON 中省略的列取默认值(0、空串、空表、枚举的 0 值)。
/// </summary>
public static class Program
{
    /// <summary>
    /// The urlKey, Parse and ParseData lookups all use these flags, so a table member that is not
    /// public and static is not found.
    /// </summary>
    private const BindingFlags PublicStatic = BindingFlags.Public | BindingFlags.Static;

    public static int Main(string[] args)
    {
        // With no argument the folder is taken relative to the current working directory.
        string dir = args.Length > 0 ? args[0] : Path.Combine("src", "Resources", "Config");
        // Only types compiled into this assembly are scanned, and a type needs both a public
        // static urlKey and a public static Parse(BinaryReader) to count as a table. Ordinal
        // sorting by urlKey fixes the processing and console order.
        List<Type> tables = typeof(Program).Assembly.GetTypes()
            .Where(t => t.GetField("urlKey", PublicStatic) != null && t.GetMethod("Parse", PublicStatic, null, new[] { typeof(BinaryReader) }, null) != null)
            .OrderBy(UrlKey, StringComparer.Ordinal).ToList();
        int failed = 0;
        foreach (Type table in tables)
        {
            string key = UrlKey(table);
            // An exception for one table counts as one failure and the loop continues. The old
            // .bytes file stays in place because WriteAllBytes comes after Verify.
            try
            {
                JsonElement root = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, key + ".json"))).RootElement;
                List<object> rows = root.EnumerateArray().Select(row => FromJson(row, table, key)).ToList();
                byte[] bytes = Encode(table, rows);
                Verify(table, bytes, rows);
                File.WriteAllBytes(Path.Combine(dir, key + ".bytes"), bytes);
                Console.WriteLine(key + ": " + rows.Count + " rows");
            }
            catch (Exception e)
            {
                failed++;
                // Exceptions thrown inside ParseData or Parse arrive wrapped by reflection's
                // Invoke, so the inner message is printed instead.
                Console.Error.WriteLine(key + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
        // JSON files are matched to tables by an exact, case-sensitive urlKey, so a stray or
        // misnamed file is also a failure.
        foreach (string json in Directory.GetFiles(dir, "*.json"))
        {
            if (!tables.Any(t => UrlKey(t) == Path.GetFileNameWithoutExtension(json)))
            {
                failed++;
                Console.Error.WriteLine(json + ": no table has this urlKey");
            }
        }
        return failed == 0 ? 0 : 1;
    }

    private static string UrlKey(Type table)
    {
        return (string)table.GetField("urlKey", PublicStatic).GetValue(null);
    }

    // 列: 有 setter 的实例属性，按声明顺序
    private static PropertyInfo[] Columns(Type type)
    {
        // GetProperties gives no fixed order, so the sort by MetadataToken is what lines columns
        // up with declaration order, which ParseData reads in. Get-only properties are never
        // columns.
        return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.SetMethod != null).OrderBy(p => p.MetadataToken).ToArray();
    }

    private static bool IsRecord(Type type)
    {
        // Any non-generic class other than string is handled as a record of columns, like
        // RewardLo. Generic classes other than List and Dictionary fall through to the "no
        // encoding" error.
        return type.IsClass && type != typeof(string) && !type.IsGenericType;
    }

    // JSON -> 中间值(基本类型/枚举/List<object>/List<KeyValuePair>/object[])
    private static object FromJson(JsonElement? json, Type type, string where)
    {
        // A column missing from the row and an explicit JSON null are treated alike and both take
        // the default.
        bool absent = json == null || json.Value.ValueKind == JsonValueKind.Null;
        JsonElement e = absent ? default : json.Value;
        // The Get calls throw when the JSON kind does not match. For example, "5" in quotes for an
        // int column fails and does not convert.
        if (type == typeof(int)) return absent ? 0 : e.GetInt32();
        if (type == typeof(float)) return absent ? 0f : e.GetSingle();
        if (type == typeof(bool)) return absent ? false : e.GetBoolean();
        if (type == typeof(long)) return absent ? 0L : e.GetInt64();
        if (type == typeof(string)) return absent ? "" : e.GetString();
        if (type.IsEnum)
        {
            if (absent)
            {
                // An omitted enum column works only when the enum has a member whose value is 0.
                if (!Enum.IsDefined(type, 0)) throw new InvalidDataException(where + ": needs a " + type.Name);
                return Enum.ToObject(type, 0);
            }
            // Enums must be given by name, and a JSON number throws here. IsDefined matches
            // case-sensitively and single names only, so "Gold, Gem" is rejected.
            string name = e.GetString();
            if (!Enum.IsDefined(type, name)) throw new InvalidDataException(where + ": " + type.Name + " has no " + name);
            return Enum.Parse(type, name);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type item = type.GetGenericArguments()[0];
            // Each element's path gets its index appended for error messages, e.g.
            // "item[3].rewards[2]".
            return absent ? new List<object>() : e.EnumerateArray().Select((x, i) => FromJson(x, item, where + "[" + i + "]")).ToList();
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            Type[] kv = type.GetGenericArguments();
            var pairs = new List<KeyValuePair<object, object>>();
            if (!absent)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    // JSON property names become keys, and pairs keep the order of the JSON
                    // object, which is the order they are written in.
                    pairs.Add(new KeyValuePair<object, object>(KeyFromString(p.Name, kv[0], where), FromJson(p.Value, kv[1], where + "." + p.Name)));
                }
            }
            return pairs;
        }
        if (IsRecord(type))
        {
            PropertyInfo[] columns = Columns(type);
            if (!absent)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    // Unknown property names, such as a misspelt column, fail the table and are
                    // not ignored.
                    if (!columns.Any(c => c.Name == p.Name)) throw new InvalidDataException(where + ": " + type.Name + " has no column " + p.Name);
                }
            }
            // The id only labels error paths, e.g. "item[1001].name". ToString gives a number's
            // raw text or a string's value.
            string id = !absent && e.TryGetProperty("id", out JsonElement idElm) ? idElm.ToString() : "";
            // One value per column, in Columns order, so Write can pair values[i] with columns[i].
            return columns.Select(c => FromJson(!absent && e.TryGetProperty(c.Name, out JsonElement v) ? v : (JsonElement?)null, c.PropertyType, where + (id != "" ? "[" + id + "]" : "") + "." + c.Name)).ToArray();
        }
        // Reached by value types other than int, float, bool, long and enums (double, for
        // instance) and by generic classes other than List and Dictionary.
        throw new InvalidDataException(where + ": no encoding for " + type.Name);
    }

    private static object KeyFromString(string key, Type type, string where)
    {
        if (type == typeof(string)) return key;
        if (type == typeof(int)) return int.Parse(key, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(key, CultureInfo.InvariantCulture);
        // Any other key type is fed to FromJson as a JSON string, which is how an enum key given
        // by name is read.
        return FromJson(JsonDocument.Parse(JsonSerializer.Serialize(key)).RootElement, type, where);
    }

    // 解析后的对象 -> 中间值(空串/空表与 null 等同)
    private static object FromClr(object value, Type type)
    {
        // A null string from ParseData becomes "" so that it encodes the same as an omitted JSON
        // column.
        if (type == typeof(string)) return value ?? "";
        if (type.IsPrimitive || type.IsEnum) return value;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type item = type.GetGenericArguments()[0];
            // A null list becomes an empty one, and typed lists are copied into List<object>
            // because Write casts to that type.
            return value == null ? new List<object>() : ((IList)value).Cast<object>().Select(x => FromClr(x, item)).ToList();
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            Type[] kv = type.GetGenericArguments();
            var pairs = new List<KeyValuePair<object, object>>();
            if (value != null)
            {
                // Keys are kept as parsed, since Write encodes them by the declared key type.
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    pairs.Add(new KeyValuePair<object, object>(entry.Key, FromClr(entry.Value, kv[1])));
                }
            }
            return pairs;
        }
        // Reading a private m_ field, when one exists, makes the comparison use the stored value
        // and not whatever the public getter computes from it.
        return Columns(type).Select(c =>
        {
            // 多语言列的 getter 走 LaMgr，读其原始 key
            FieldInfo raw = type.GetField("m_" + c.Name, BindingFlags.NonPublic | BindingFlags.Instance);
            return FromClr(raw != null ? raw.GetValue(value) : c.GetValue(value), c.PropertyType);
        }).ToArray();
    }

    private static byte[] Encode(Type table, List<object> rows)
    {
        // Disposing the writer also closes the stream, but MemoryStream.ToArray still works on a
        // closed stream.
        var stream = new MemoryStream();
        using (var w = new BinaryWriter(stream))
        {
            // The Int32 row count comes first. Verify reads it to know how many times to call
            // ParseData.
            w.Write(rows.Count);
            foreach (object row in rows)
            {
                Write(w, table, row);
            }
        }
        return stream.ToArray();
    }

    private static void Write(BinaryWriter w, Type type, object value)
    {
        // Strings use BinaryWriter's length-prefixed form, and enums go out as their name string.
        // Values must already be in the intermediate form, or the casts below fail.
        if (type == typeof(int)) w.Write((int)value);
        else if (type == typeof(float)) w.Write((float)value);
        else if (type == typeof(bool)) w.Write((bool)value);
        else if (type == typeof(long)) w.Write((long)value);
        else if (type == typeof(string)) w.Write((string)value);
        else if (type.IsEnum) w.Write(value.ToString());
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (List<object>)value;
            w.Write(list.Count);
            foreach (object item in list) Write(w, type.GetGenericArguments()[0], item);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            var pairs = (List<KeyValuePair<object, object>>)value;
            w.Write(pairs.Count);
            foreach (KeyValuePair<object, object> pair in pairs)
            {
                Write(w, type.GetGenericArguments()[0], pair.Key);
                Write(w, type.GetGenericArguments()[1], pair.Value);
            }
        }
        else
        {
            PropertyInfo[] columns = Columns(type);
            var values = (object[])value;
            // Nested records are written column by column with no count or marker, so the reader
            // must know the record's layout.
            for (int i = 0; i < columns.Length; i++) Write(w, columns[i].PropertyType, values[i]);
        }
    }

    // 用表自己的 ParseData 读回，必须读完全部字节且逐行与源数据一致；再用 Parse 读一次(检查 id 重复)
    private static void Verify(Type table, byte[] bytes, List<object> rows)
    {
        // A table must also have a public static ParseData(BinaryReader); without one, the Invoke
        // below fails and the table counts as failed.
        MethodInfo parseData = table.GetMethod("ParseData", PublicStatic, null, new[] { typeof(BinaryReader) }, null);
        using (var br = new BinaryReader(new MemoryStream(bytes)))
        {
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each call must consume exactly one row from the shared reader, or every later
                // row is misread.
                object back = FromClr(parseData.Invoke(null, new object[] { br }), table);
                // Comparing encodings avoids a deep equality check, and the defaults line up. For
                // example, a null list from ParseData and [] in the JSON both encode as count 0.
                if (!Encode(table, new List<object> { back }).SequenceEqual(Encode(table, new List<object> { rows[i] })))
                {
                    throw new InvalidDataException("row " + i + " reads back different from its source");
                }
            }
            // A ParseData that reads less than was written would otherwise pass unnoticed.
            if (br.BaseStream.Position != bytes.Length) throw new InvalidDataException("ParseData left bytes unread");
        }
        using (var br = new BinaryReader(new MemoryStream(bytes)))
        {
            // The result is discarded. Only an exception thrown by Parse fails the table.
            table.GetMethod("Parse", PublicStatic, null, new[] { typeof(BinaryReader) }, null).Invoke(null, new object[] { br });
        }
    }
}
