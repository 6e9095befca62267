/*
 * Converts an int to and from a 4-byte little-endian value; only the field-level Write adds
 * IntCode in front.
 */
using System;
using System.IO;
using System.Reflection;

//时间5年2月5日 
//int类型序列化
// 压缩：减少10个字节，删除类名和字段名字符串
public class StreamIntParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.IntCode);
        // Unboxing needs the field to be exactly int; a long or enum field throws
        // InvalidCastException.
        int val = (int) info.GetValue (vo);
        writer.Write (val);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        int val = reader.ReadInt32 ();
        info.SetValue (vo, val);
    }


    public void Write (BinaryWriter writer, object vo) {
        int val = (int) vo;
        writer.Write (val);
    }

    public object GetValue (BinaryReader reader, Type type) {
        return reader.ReadInt32 ();
    }
}
