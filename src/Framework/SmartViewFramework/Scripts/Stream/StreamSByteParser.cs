/*
 * Converts an sbyte to and from one byte; only the field-level Write puts SByteCode in front.
 */
using System;
using System.IO;
using System.Reflection;

//时间5年2月5日 
//sbyte类型序列化
public class StreamSByteParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.SByteCode);
        // Unboxing needs the field to be exactly sbyte; a byte field throws InvalidCastException.
        sbyte val = (sbyte) info.GetValue (vo);
        writer.Write (val);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        sbyte val = reader.ReadSByte ();
        info.SetValue (vo, val);
    }


    public void Write (BinaryWriter writer, object vo) {
        sbyte val = (sbyte) vo;
        writer.Write (val);
    }

    public object GetValue (BinaryReader reader, Type type) {
        return reader.ReadSByte ();
    }
}
