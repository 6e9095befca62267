/*
 * Stores a Vector3 as three 4-byte floats, x, y and z, 12 bytes in total; the field-level Write
 * puts Vector3Code in front.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//Vector3类型序列化
public class StreamVector3Parser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.Vector3Code);
        Vector3 val = (Vector3) info.GetValue (vo);
        writer.Write (val.x);
        writer.Write (val.y);
        writer.Write (val.z);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        // The three reads run from left to right, so they fill x, y and z in the same order they
        // were written.
        Vector3 val = new Vector3 (reader.ReadSingle (), reader.ReadSingle (), reader.ReadSingle ());
        info.SetValue (vo, val);
    }

    public void Write (BinaryWriter writer, object vo) {
        Vector3 val = (Vector3) vo;
        writer.Write (val.x);
        writer.Write (val.y);
        writer.Write (val.z);
    }

    public object GetValue (BinaryReader reader, Type type) {
        // The type argument is ignored; 12 bytes are always read.
        return new Vector3 (reader.ReadSingle (), reader.ReadSingle (), reader.ReadSingle ());
    }
}
