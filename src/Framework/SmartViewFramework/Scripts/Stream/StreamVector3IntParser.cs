/*
 * Stores a Vector3Int as three 32-bit ints, x, y and z, 12 bytes in total; the field-level Write
 * puts Vector3IntCode in front.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//Vector3Int类型序列化
public class StreamVector3IntParser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.Vector3IntCode);
        Vector3Int val = (Vector3Int) info.GetValue (vo);
        writer.Write (val.x);
        writer.Write (val.y);
        writer.Write (val.z);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        // The three reads run from left to right, so they fill x, y and z in the same order they
        // were written.
        Vector3Int val = new Vector3Int (reader.ReadInt32 (), reader.ReadInt32 (), reader.ReadInt32 ());
        info.SetValue (vo, val);
    }

    public void Write (BinaryWriter writer, object vo) {
        Vector3Int val = (Vector3Int) vo;
        writer.Write (val.x);
        writer.Write (val.y);
        writer.Write (val.z);
    }

    public object GetValue (BinaryReader reader, Type type) {
        // The type argument is ignored; 12 bytes are always read.
        return new Vector3Int (reader.ReadInt32 (), reader.ReadInt32 (), reader.ReadInt32 ());
    }
}
