using System;
using System.IO;
using System.Reflection;

//时间5年2月5日 
//object类型序列化
public class StreamObjectParser : IStreamParser
{
    /// <summary>
    /// Layout: ObjectCode, a bool for non-null, the type FullName, an Int32 field count, then for
    /// each field its name and its own tagged payload. A null value writes only the tag and false.
    /// </summary>
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.ObjectCode);
        //先保存判断是否为空
        object val = info.GetValue (vo);
        bool notNull = val != null;
        writer.Write (notNull);
        if (notNull) {
            //获取类型信息
            Type valueType = val.GetType ();
            writer.Write (valueType.FullName);
            //存储类型所有成员的信息
            FieldInfo[] fields = valueType.GetFields ();
            int fieldCount = fields.Length;
            writer.Write (fieldCount);
            for (int i = 0; i < fieldCount; i++) {
                //先存储变量名
                FieldInfo fieldInfo = fields[i];
                writer.Write (fieldInfo.Name);
                if (fieldInfo.Name == "MaxValue") {
                    LogMgr.Instance.LogWarning ("Here MaxValue");
                }
                //然后存储变量的值
                StreamManager.Instance.GetParser (fieldInfo.FieldType).Write (writer, val, fieldInfo);
            }
        }
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        bool notNull = reader.ReadBoolean ();
        if (notNull) {
            string valueTypeFullName = reader.ReadString ();
            object valueInstance = SystemManager.Instance.GetInstance (valueTypeFullName);
            Type valueType = valueInstance.GetType ();
            int fieldCount = reader.ReadInt32 ();
            // With a count of zero the instance keeps the values it was created with.
            if (fieldCount > 0) {
                for (int i = 0; i < fieldCount; i++) {
                    //找到变量名
                    string fieldName = reader.ReadString ();
                    FieldInfo fieldInfo = valueType.GetField (fieldName);
                    //找到变量的类型
                    byte fieldTypeCode = reader.ReadByte ();
                    //用当前类型读取下一个值
                    StreamManager.Instance.GetParser (fieldTypeCode).Read (reader, valueInstance, fieldInfo);
                }
            }
            info.SetValue (vo, valueInstance);
        }
    }

    /// <summary>
    /// Byte layout matches the field form apart from the leading ObjectCode.
    /// </summary>
    public void Write (BinaryWriter writer, object vo) {
        bool notNull = vo != null;
        writer.Write (notNull);
        if (notNull) {
            //获取类型信息
            Type valueType = vo.GetType ();
            //存储类型所有成员的信息
            FieldInfo[] fields = valueType.GetFields ();
            int fieldCount = fields.Length;
            writer.Write (valueType.FullName);
            writer.Write (fieldCount);
            for (int i = 0; i < fieldCount; i++) {
                //先存储变量名
                FieldInfo fieldInfo = fields[i];
                writer.Write (fieldInfo.Name);
                if (fieldInfo.Name == "MaxValue") {
                    LogMgr.Instance.LogWarning ("Here MaxValue");
                }
                //然后存储变量的值
                StreamManager.Instance.GetParser (fieldInfo.FieldType).Write (writer, vo, fieldInfo);
            }
        }
    }

    public object GetValue (BinaryReader reader, Type type) {
        bool notNull = reader.ReadBoolean ();
        if (notNull) {
            // Type.GetType on a FullName resolves only types in the calling assembly or mscorlib,
            // and is null otherwise.
            Type valueType = Type.GetType (reader.ReadString ());
            object valueInstance = SystemManager.Instance.GetInstance (valueType);
            int fieldCount = reader.ReadInt32 ();
            if (fieldCount > 0) {
                for (int i = 0; i < fieldCount; i++) {
                    //找到变量名
                    string fieldName = reader.ReadString ();
                    FieldInfo fieldInfo = valueType.GetField (fieldName);
                    //找到变量的类型
                    byte fieldTypeCode = reader.ReadByte ();
                    //用当前类型读取下一个值
                    IStreamParser parser = StreamManager.Instance.GetParser (fieldTypeCode);
                    //用类型反射当前变量的值
                    try {
                        // The value is read before SetValue. A missing or mismatched field is
                        // therefore logged and skipped while the stream stays in step, as long as
                        // the parser itself succeeds.
                        object fieldValue = parser.GetValue (reader, fieldInfo != null ? fieldInfo.FieldType : null);
                        fieldInfo.SetValue (valueInstance, fieldValue);
                    } catch {
                        LogMgr.Instance.LogError ("SetValue Error, ProName:", fieldName, "subType", valueType);
                    }

                }
            }
            return valueInstance;
        }
        return null;
    }
}
