/*
 * Serializes a generic dictionary as a null flag, the full names of the key and value types, the
 * entry count and then alternating keys and values, each through the parser that StreamManager
 * picks for its type. Reading resolves both type names, builds a Dictionary of those types and
 * refills it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

//泛型Dictionary类型序列化
public class StreamDictionaryParser : IStreamParser {
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.DictionaryCode);
        Write (writer, info.GetValue (vo));
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        object value = GetValue (reader, info.FieldType);
        // A null dictionary in the stream keeps the field's existing value.
        if (value != null) {
            info.SetValue (vo, value);
        }
    }

    public void Write (BinaryWriter writer, object vo) {
        IDictionary value = (IDictionary) vo;
        bool notNull = value != null;
        writer.Write (notNull);
        if (notNull) {
            // Only the first two generic arguments are written, which are the key and value types
            // of a Dictionary<TKey, TValue>.
            Type[] types = value.GetType ().GetGenericArguments ();
            writer.Write (types[0].FullName);
            writer.Write (types[1].FullName);
            writer.Write (value.Count);
            IStreamParser keyParser = StreamManager.Instance.GetParser (types[0]);
            IStreamParser valueParser = StreamManager.Instance.GetParser (types[1]);
            foreach (DictionaryEntry entry in value) {
                keyParser.Write (writer, entry.Key);
                valueParser.Write (writer, entry.Value);
            }
        }
    }

    public object GetValue (BinaryReader reader, Type type) {
        bool notNull = reader.ReadBoolean ();
        if (notNull) {
            Type keyType = FindType (reader.ReadString ());
            Type valueType = FindType (reader.ReadString ());
            // The result is always a plain Dictionary of the stored types, whatever dictionary
            // class was written.
            IDictionary value = Activator.CreateInstance (typeof (Dictionary < , > ).MakeGenericType (keyType, valueType)) as IDictionary;
            int count = reader.ReadInt32 ();
            IStreamParser keyParser = StreamManager.Instance.GetParser (keyType);
            IStreamParser valueParser = StreamManager.Instance.GetParser (valueType);
            for (int i = 0; i < count; i++) {
                object key = keyParser.GetValue (reader, keyType);
                // The indexer overwrites a repeated key instead of throwing as Add would.
                value[key] = valueParser.GetValue (reader, valueType);
            }
            return value;
        }
        return null;
    }

    private static Type FindType (string name) {
        // Type.GetType with a bare full name only searches the calling assembly and the core
        // library. The loop then tries every loaded assembly and returns null if none of them
        // defines the type.
        Type found = Type.GetType (name);
        if (found != null) {
            return found;
        }
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
            found = assembly.GetType (name);
            if (found != null) {
                return found;
            }
        }
        return null;
    }
}
