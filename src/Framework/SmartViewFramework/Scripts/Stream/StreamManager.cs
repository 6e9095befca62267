/*
 * Registry of field parsers, keyed both by CLR type and by the type code written into the stream.
 * GetParser maps a type to a parser: enums, arrays, dictionaries and lists go to shared generic
 * parsers, and any unregistered type goes to the object parser. Whole objects are written and read
 * through a single root parser, either as raw bytes or as a Base64 string of the same bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 流数据管理
/// 按类型或类型代码找到解析器，把数据对象写成字节(存档为Base64字符串)并还原
/// </summary>
public class StreamManager : Singleton<StreamManager> {
    private Dictionary<Type, IStreamParser> m_TypeParsers = new Dictionary<Type, IStreamParser> ();
    private Dictionary<byte, IStreamParser> m_CodeParsers = new Dictionary<byte, IStreamParser> ();
    private StreamRootVoParser m_RootParser = new StreamRootVoParser ();

    public StreamManager () {
        Add (StreamFieldType.SByteCode, StreamFieldType.SByteType, new StreamSByteParser ());
        Add (StreamFieldType.IntCode, StreamFieldType.IntType, new StreamIntParser ());
        Add (StreamFieldType.FloatCode, StreamFieldType.FloatType, new StreamFloatParser ());
        Add (StreamFieldType.LongCode, StreamFieldType.LongType, new StreamLongParser ());
        Add (StreamFieldType.BoolCode, StreamFieldType.BoolType, new StreamBoolParser ());
        Add (StreamFieldType.StringCode, StreamFieldType.StringType, new StreamStringParser ());
        Add (StreamFieldType.EnumCode, StreamFieldType.EnumType, new StreamEnumParser ());
        Add (StreamFieldType.ArrayCode, StreamFieldType.ArrayType, new StreamArrayParser ());
        Add (StreamFieldType.ObjectCode, StreamFieldType.ObjectType, new StreamObjectParser ());
        Add (StreamFieldType.ListCode, StreamFieldType.ListType, new StreamListParser ());
        Add (StreamFieldType.DictionaryCode, StreamFieldType.DictionaryType, new StreamDictionaryParser ());
        Add (StreamFieldType.Vector2Code, StreamFieldType.Vector2Type, new StreamVector2Parser ());
        Add (StreamFieldType.Vector2IntCode, StreamFieldType.Vector2IntType, new StreamVector2IntParser ());
        Add (StreamFieldType.Vector3Code, StreamFieldType.Vector3Type, new StreamVector3Parser ());
        Add (StreamFieldType.Vector3IntCode, StreamFieldType.Vector3IntType, new StreamVector3IntParser ());
        Add (StreamFieldType.ColorCode, StreamFieldType.ColorType, new StreamColorParser ());
        Add (StreamFieldType.RectIntCode, StreamFieldType.RectIntType, new StreamRectIntrParser ());
    }

    private void Add (byte code, Type type, IStreamParser parser) {
        // Dictionary.Add throws on a repeated code or type, so every registration needs a distinct
        // code and type.
        m_CodeParsers.Add (code, parser);
        m_TypeParsers.Add (type, parser);
    }

    public IStreamParser GetParser (Type type) {
        if (type.IsEnum) {
            return m_TypeParsers[StreamFieldType.EnumType];
        }
        // Arrays also implement IList, so this check must stay before the IList one or arrays
        // would go to the list parser.
        if (type.IsArray) {
            return m_TypeParsers[StreamFieldType.ArrayType];
        }
        // Placed before IList, so a type implementing both interfaces is treated as a dictionary.
        if (typeof (IDictionary).IsAssignableFrom (type)) {
            return m_TypeParsers[StreamFieldType.DictionaryType];
        }
        if (typeof (IList).IsAssignableFrom (type)) {
            return m_TypeParsers[StreamFieldType.ListType];
        }
        IStreamParser parser;
        if (m_TypeParsers.TryGetValue (type, out parser)) {
            return parser;
        }
        // Any type with no registered parser falls back to the object parser.
        return m_TypeParsers[StreamFieldType.ObjectType];
    }

    public IStreamParser GetParser (byte code) {
        // An unknown code throws KeyNotFoundException rather than returning null.
        return m_CodeParsers[code];
    }

    public byte[] GetBytes (C2SVo vo) {
        return ToBytes (vo);
    }

    /// <summary>
    /// 还原数据对象，length小于0时读取整个buffer
    /// </summary>
    public object GetVo (byte[] buffer, int length) {
        // A negative length means the whole buffer, which is what GetVoFromByteStr passes with -1.
        // With length 10 on a 64-byte buffer, only the first 10 bytes are readable.
        using (MemoryStream stream = new MemoryStream (buffer, 0, length < 0 ? buffer.Length : length))
        using (BinaryReader reader = new BinaryReader (stream)) {
            return m_RootParser.Read (reader);
        }
    }

    public string GetByteStr (object vo) {
        // Base64 of the bytes that ToBytes produces, so GetVoFromByteStr decodes it back.
        return Convert.ToBase64String (ToBytes (vo));
    }

    public object GetVoFromByteStr (string byteStr) {
        return GetVo (Convert.FromBase64String (byteStr), -1);
    }

    private byte[] ToBytes (object vo) {
        using (MemoryStream stream = new MemoryStream ())
        using (BinaryWriter writer = new BinaryWriter (stream)) {
            m_RootParser.Write (writer, vo);
            // Flush pushes any bytes still buffered in the writer into the stream before ToArray
            // copies it.
            writer.Flush ();
            return stream.ToArray ();
        }
    }
}
