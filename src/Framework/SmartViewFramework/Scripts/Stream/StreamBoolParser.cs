/*
 * Writes and reads a bool. The field overload puts the bool type code first, and Read does not
 * consume it, so Read starts at the bool itself.
 */
using System;
using System.IO;
using System.Reflection;

//bool类型序列化
public class StreamBoolParser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.BoolCode);
        writer.Write ((bool) info.GetValue (vo));
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        info.SetValue (vo, reader.ReadBoolean ());
    }

    public void Write (BinaryWriter writer, object vo) {
        writer.Write ((bool) vo);
    }

    public object GetValue (BinaryReader reader, Type type) {
        return reader.ReadBoolean ();
    }
}
