/*
 * Serializes a generic List as a not-null flag, the element type's full name, a count, and then
 * the elements written through the element type's own parser without per-element tags. Reading
 * rebuilds a new List<T> of the stored element type. Example: List<int>{5,7} becomes true,
 * "System.Int32", 2, 5, 7.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

//List<int>, 
//List<float>, 
//List<bool>, 
//List<string>, 
//List<enum>
//时间5年2月5日 
//泛型List类型序列化
public class StreamListParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.ListCode);
        IList value = (IList) info.GetValue (vo);
        bool notNull = value != null;
        writer.Write (notNull);
        if (notNull) {
            // The runtime type must be generic; its first generic argument is taken as the element
            // type.
            Type elementType = value.GetType ().GetGenericArguments ()[0];
            writer.Write (elementType.FullName);
            writer.Write (value.Count);
            // Looked up once by element type, so every element is written with the same parser
            // even when an element's runtime type differs.
            IStreamParser parser = StreamManager.Instance.GetParser (elementType);
            for (int i = 0, iMax = value.Count; i < iMax; i++) {
                // The two-argument Write adds no tag, so the reader has to know the element type
                // from the name written above.
                parser.Write (writer, value[i]);
            }
        }
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        bool notNull = reader.ReadBoolean ();
        // When the flag is false nothing more is read and the field keeps whatever value it had.
        if (notNull) {
            // If Type.GetType cannot resolve the stored name it returns null, and the field's own
            // generic argument is used.
            Type elementType = Type.GetType (reader.ReadString ()) ?? info.FieldType.GetGenericArguments () [0];
            // A List<T> is always created, whatever collection type the field declares.
            IList newValue = Activator.CreateInstance (typeof (List < > ).MakeGenericType (elementType)) as IList;
            int count = reader.ReadInt32 ();

            IStreamParser parser = StreamManager.Instance.GetParser (elementType);
            for (int i = 0; i < count; i++) {
                object element = parser.GetValue (reader, elementType);
                newValue.Add (element);
            }

            info.SetValue (vo, newValue);
        }
    }

    /// <summary>
    /// Same layout as the field form above, without the ListCode tag.
    /// </summary>
    public void Write (BinaryWriter writer, object vo) {
        IList value = (IList) vo;
        bool notNull = value != null;
        writer.Write (notNull);
        if (notNull) {
            Type elementType = vo.GetType ().GetGenericArguments () [0];
            writer.Write (elementType.FullName);
            writer.Write (value.Count);
            IStreamParser parser = StreamManager.Instance.GetParser (elementType);
            for (int i = 0, iMax = value.Count; i < iMax; i++) {
                parser.Write (writer, value[i]);
            }
        }
    }

    public object GetValue (BinaryReader reader, Type type) {
        bool notNull = reader.ReadBoolean ();
        if (notNull) {
            Type elementType = Type.GetType (reader.ReadString ()) ?? type.GetGenericArguments () [0];
            IList newValue = Activator.CreateInstance (typeof (List < > ).MakeGenericType (elementType)) as IList;
            int count = reader.ReadInt32 ();

            IStreamParser parser = StreamManager.Instance.GetParser (elementType);
            for (int i = 0; i < count; i++) {
                object element = parser.GetValue (reader, elementType);
                newValue.Add (element);
            }
            return newValue;
        }
        // A false flag gives null.
        return null;
    }
}
