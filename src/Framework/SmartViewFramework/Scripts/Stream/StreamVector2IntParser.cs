/*
 * Stores a Vector2Int as two 32-bit ints, x and then y, 8 bytes in total; the field-level Write
 * puts Vector2IntCode in front.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//Vector2Int类型序列化
public class StreamVector2IntParser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.Vector2IntCode);
        Vector2Int val = (Vector2Int) info.GetValue (vo);
        writer.Write (val.x);
        writer.Write (val.y);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        // Arguments are evaluated from left to right, so the first int read becomes x, matching
        // the write order.
        Vector2Int val = new Vector2Int (reader.ReadInt32 (), reader.ReadInt32 ());
        info.SetValue (vo, val);
    }

    public void Write (BinaryWriter writer, object vo) {
        Vector2Int val = (Vector2Int) vo;
        writer.Write (val.x);
        writer.Write (val.y);
    }

    public object GetValue (BinaryReader reader, Type type) {
        // The type argument is ignored; 8 bytes are always read.
        return new Vector2Int (reader.ReadInt32 (), reader.ReadInt32 ());
    }
}
