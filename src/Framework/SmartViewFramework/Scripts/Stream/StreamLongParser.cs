/*
 * Converts a long to and from its 8-byte form; the field-level Write puts LongCode in front of it.
 */
using System;
using System.IO;
using System.Reflection;

//时间5年2月5日 
//long类型序列化
public class StreamLongParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.LongCode);
        // Unboxing needs the field to be exactly long; an int field throws InvalidCastException.
        long val = (long) info.GetValue (vo);
        writer.Write (val);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        long val = reader.ReadInt64 ();
        info.SetValue (vo, val);
    }


    public void Write (BinaryWriter writer, object vo) {
        long val = (long) vo;
        writer.Write (val);
    }

    public object GetValue (BinaryReader reader, Type type) {
        return reader.ReadInt64 ();
    }
}
