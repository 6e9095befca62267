/*
 * Stores a Color as four floats in r, g, b, a order, with the color type code first when it is
 * written as a field.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//Color类型序列化
public class StreamColorParser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.ColorCode);
        Write (writer, info.GetValue (vo));
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        info.SetValue (vo, GetValue (reader, info.FieldType));
    }

    public void Write (BinaryWriter writer, object vo) {
        Color val = (Color) vo;
        writer.Write (val.r);
        writer.Write (val.g);
        writer.Write (val.b);
        writer.Write (val.a);
    }

    public object GetValue (BinaryReader reader, Type type) {
        // C# evaluates arguments left to right, so the four reads fill r, g, b and a in the order
        // they were written.
        return new Color (reader.ReadSingle (), reader.ReadSingle (), reader.ReadSingle (), reader.ReadSingle ());
    }
}
