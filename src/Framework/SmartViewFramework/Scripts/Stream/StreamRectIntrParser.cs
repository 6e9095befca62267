/*
 * Stores a RectInt as four 32-bit ints in the order x, y, width, height, 16 bytes in total; the
 * field-level Write puts RectIntCode in front.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//RectInt类型序列化
public class StreamRectIntrParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.RectIntCode);
        RectInt val = (RectInt) info.GetValue (vo);
        writer.Write (val.x);
        writer.Write (val.y);
        writer.Write (val.width);
        writer.Write (val.height);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        // C# evaluates arguments from left to right, so the four reads come back in the order they
        // were written.
        RectInt val = new RectInt (reader.ReadInt32 (), reader.ReadInt32 (), reader.ReadInt32 (), reader.ReadInt32 ());
        info.SetValue (vo, val);
    }

    public void Write (BinaryWriter writer, object vo) {
        RectInt val = (RectInt) vo;
        writer.Write (val.x);
        writer.Write (val.y);
        writer.Write (val.width);
        writer.Write (val.height);
    }

    public object GetValue (BinaryReader reader, Type type) {
        // Same four reads in the same order; the type argument is ignored.
        return new RectInt (reader.ReadInt32 (), reader.ReadInt32 (), reader.ReadInt32 (), reader.ReadInt32 ());
    }
}
