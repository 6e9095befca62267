/*
 * One-byte tags that are written before each field's value, plus the matching CLR Type objects and
 * the type-name strings of the basic types.
 */
using System;
using UnityEngine;

//时间5年2月5日 
//解析类型常量
public class StreamFieldType
{
    /// <summary>
    /// 所有的解析类型
    /// </summary>
    public const byte ByteCode = 0;
    /// <summary>
    /// These values are stored in serialized data, so changing one makes data written earlier map
    /// to a different parser.
    /// </summary>
    public const byte SByteCode = 1;
    public const byte IntCode = 2;
    public const byte FloatCode = 3;
    public const byte DoubleCode = 4;
    public const byte LongCode = 5;
    public const byte BoolCode = 6;
    public const byte StringCode = 7;
    public const byte EnumCode = 8;
    public const byte ArrayCode = 9;
    public const byte ObjectCode = 10;
    public const byte ListCode = 11;
    public const byte DictionaryCode = 12;
    public const byte Vector2Code = 13;
    public const byte Vector2IntCode = 14;
    public const byte Vector3Code = 15;
    public const byte Vector3IntCode = 16;
    public const byte ColorCode = 17;
    public const byte RectIntCode = 18;
    /// <summary>
    /// 要处理C#类型
    /// </summary>
    public static readonly Type ByteType = typeof(byte);
    /// <summary>
    /// These Types describe each category; the tag constants above are the values that go into the
    /// stream.
    /// </summary>
    public static readonly Type SByteType = typeof(sbyte);
    public static readonly Type IntType = typeof(int);
    public static readonly Type FloatType = typeof(float);
    public static readonly Type DoubleType = typeof(double);
    public static readonly Type LongType = typeof(long);
    public static readonly Type BoolType = typeof(bool);
    public static readonly Type StringType = typeof(string);
    /// <summary>
    /// This is typeof the private nested EnumField, not System.Enum, so it matches no real enum
    /// type.
    /// </summary>
    public static readonly Type EnumType = typeof(EnumField);

    /// <summary>
    /// Base classes and interfaces: Array for arrays, the non-generic IList and IDictionary for
    /// collections.
    /// </summary>
    public static readonly Type ArrayType = typeof(Array);
    public static readonly Type ObjectType = typeof(object);
    /// <summary>
    /// IList covers List&lt;T&gt; and also arrays, because arrays implement IList.
    /// </summary>
    public static readonly Type ListType = typeof(System.Collections.IList);
    public static readonly Type DictionaryType = typeof(System.Collections.IDictionary);
    public static readonly Type Vector2Type = typeof(Vector2);
    public static readonly Type Vector2IntType = typeof(Vector2Int);
    public static readonly Type Vector3Type = typeof(Vector3);
    public static readonly Type Vector3IntType = typeof(Vector3Int);
    public static readonly Type ColorType = typeof(Color);

    /// <summary>
    /// The Unity struct types have Type entries but no name strings below.
    /// </summary>
    public static readonly Type RectIntType = typeof(RectInt);

    /// <summary>
    /// C#类型名
    /// </summary>
    public static readonly string ByteTypeStr = ByteType.ToString();
    /// <summary>
    /// Type.ToString yields the full name, for example "System.Int32" for IntType.
    /// </summary>
    public static readonly string SByteTypeStr = SByteType.ToString();
    public static readonly string IntTypeStr = IntType.ToString();
    public static readonly string FloatTypeStr = FloatType.ToString();
    public static readonly string DoubleTypeStr = DoubleType.ToString();
    public static readonly string LongTypeStr = LongType.ToString();
    public static readonly string BoolTypeStr = BoolType.ToString();
    public static readonly string StringTypeStr = StringType.ToString();
    /// <summary>
    /// For the nested enum this is "StreamFieldType+EnumField", using '+' as the nesting separator.
    /// </summary>
    public static readonly string EnumTypeStr = EnumType.ToString();

    public static readonly string ArrayTypeStr = ArrayType.ToString();
    public static readonly string ObjectTypeStr = ObjectType.ToString();
    public static readonly string ListTypeStr = ListType.ToString();
    public static readonly string DictionaryTypeStr = DictionaryType.ToString();
    /// <summary>
    /// A private placeholder enum that exists only to give EnumType a value.
    /// </summary>
    enum EnumField {
        Null
    };
}
