/*
 * Serializes arrays as a null flag, the element type's full name, the length and then each
 * element, written by the parser that StreamManager picks for the element type. Reading rebuilds
 * the array in the same order.
 */
using System;
using System.IO;
using System.Reflection;

//数组类型序列化
public class StreamArrayParser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.ArrayCode);
        Write (writer, info.GetValue (vo));
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        object value = GetValue (reader, info.FieldType);
        // A null array in the stream leaves the field's current value untouched.
        if (value != null) {
            info.SetValue (vo, value);
        }
    }

    public void Write (BinaryWriter writer, object vo) {
        Array value = (Array) vo;
        bool notNull = value != null;
        writer.Write (notNull);
        if (notNull) {
            // Example: int[] {3, 5} is written as true, "System.Int32", 2, then 3 and 5 through
            // the int parser.
            Type elementType = value.GetType ().GetElementType ();
            writer.Write (elementType.FullName);
            writer.Write (value.Length);
            IStreamParser parser = StreamManager.Instance.GetParser (elementType);
            for (int i = 0; i < value.Length; i++) {
                parser.Write (writer, value.GetValue (i));
            }
        }
    }

    public object GetValue (BinaryReader reader, Type type) {
        bool notNull = reader.ReadBoolean ();
        if (notNull) {
            // Type.GetType with a bare full name searches only the calling assembly and the core
            // library, so the declared element type is the fallback.
            Type elementType = Type.GetType (reader.ReadString ()) ?? type.GetElementType ();
            int length = reader.ReadInt32 ();
            Array value = Array.CreateInstance (elementType, length);
            IStreamParser parser = StreamManager.Instance.GetParser (elementType);
            for (int i = 0; i < length; i++) {
                value.SetValue (parser.GetValue (reader, elementType), i);
            }
            return value;
        }
        return null;
    }
}
