/*
 * Stores a string as a presence flag, followed by the length-prefixed string when the flag is
 * true. The field-level Write puts StringCode in front.
 */
using System;
using System.IO;
using System.Reflection;

//时间5年2月5日 
//string类型序列化
public class StreamStringParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.StringCode);
        string val = (string) info.GetValue (vo);
        // Empty and null both write only a false flag, so an empty string is not kept.
        bool notNull = !string.IsNullOrEmpty (val);
        writer.Write (notNull);
        if (notNull) {
            writer.Write (val);
        }
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        bool notNull = reader.ReadBoolean ();
        // A false flag leaves the field unchanged rather than setting it to null or to "".
        if (notNull) {
            string val = reader.ReadString ();
            info.SetValue (vo, val);
        }
    }


    public void Write (BinaryWriter writer, object vo) {
        string val = (string) vo;
        bool notNull = !string.IsNullOrEmpty (val);
        writer.Write (notNull);
        if (notNull) {
            writer.Write (val);
        }
    }

    public object GetValue (BinaryReader reader, Type type) {
        bool notNull = reader.ReadBoolean ();
        if (notNull) {
            return reader.ReadString ();
        }
        // A false flag, written for either null or "", reads back as null.
        return null;
    }
}
