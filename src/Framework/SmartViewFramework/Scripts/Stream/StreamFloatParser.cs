/*
 * Converts a float to and from its 4-byte BinaryWriter form; the field-level Write puts FloatCode
 * in front of it.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = System.Object;

//时间5年2月5日 
//float类型序列化
// 压缩：减少10个字节，删除类名和字段名字符串

public class StreamFloatParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.FloatCode);
        // Unboxing needs the field to be exactly float; an int or double field throws
        // InvalidCastException.
        float val = (float) info.GetValue (vo);
        writer.Write (val);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        float val = reader.ReadSingle ();
        info.SetValue (vo, val);
    }


    public void Write (BinaryWriter writer, Object vo) {
        float val = (float) vo;
        writer.Write (val);
    }

    /// <summary>
    /// The type argument is ignored; exactly 4 bytes are read.
    /// </summary>
    public Object GetValue (BinaryReader reader, Type type) {
        return reader.ReadSingle ();
    }
}
