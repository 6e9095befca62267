/*
 * Stores a Vector2 as two 4-byte floats, x and then y; the field-level Write puts Vector2Code in
 * front.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//Vector2类型序列化
public class StreamVector2Parser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.Vector2Code);
        Vector2 val = (Vector2) info.GetValue (vo);
        writer.Write (val.x);
        writer.Write (val.y);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        // Arguments are evaluated from left to right, so the first float read becomes x, matching
        // the write order.
        Vector2 val = new Vector2 (reader.ReadSingle (), reader.ReadSingle ());
        info.SetValue (vo, val);
    }

    public void Write (BinaryWriter writer, object vo) {
        Vector2 val = (Vector2) vo;
        writer.Write (val.x);
        writer.Write (val.y);
    }

    public object GetValue (BinaryReader reader, Type type) {
        // The type argument is ignored; 8 bytes are always read.
        return new Vector2 (reader.ReadSingle (), reader.ReadSingle ());
    }
}
