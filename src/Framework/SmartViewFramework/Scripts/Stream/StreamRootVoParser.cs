/*
 * Writes the top-level object as its type's full name followed by, for each public field, the
 * field name, a tag and the value. Reading creates an instance from the stored name through
 * SystemManager, then reads as many name/tag/value groups as the type has public fields, and uses
 * each tag to choose the parser.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

//null: 序列化时传入的顶层数据不能为空，否则无法获取类型信息，反序列化会报错。
//时间5年2月5日 
public class StreamRootVoParser {
    /// <summary>
    /// 序列化，写到字节流中
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="obj"></param>
    public void Write (BinaryWriter writer, object obj) {
        //1.获取obj的类型
        Type type = obj.GetType ();
        //2.写出type的Name
        writer.Write (type.FullName);
        //3.获取字段信息
        FieldInfo[] fields = type.GetFields ();
        // Type.GetFields() returns only public fields, including static ones, so private fields
        // are never written.
        for (int i = 0, iMax = fields.Length; i < iMax; i++) {
            FieldInfo fieldInfo = fields[i];
            //3.1 写出变量名
            writer.Write (fieldInfo.Name);
            //3.2 获取值写出到字节流,
            StreamManager.Instance.GetParser (fieldInfo.FieldType).Write (writer, obj, fieldInfo);
        }
    }

    /// <summary>
    /// 反序列化，从字节流读出数据还原
    /// </summary>
    /// <param name="reader"></param>
    public object Read (BinaryReader reader) {
        //1.还原类型Type , 通过Type创建实例
        object obj = SystemManager.Instance.GetInstance (reader.ReadString ());
        // If GetInstance returns null this throws before any field is read.
        Type type = obj.GetType ();

        //2.依次获取每个字段的信息（变量名，值）赋值给当前的实例
        int fieldsCount = type.GetFields ().Length;
        // The loop runs once per public field of the current type, so a type whose field count
        // changed since writing makes the stream misalign.
        for (int i = 0; i < fieldsCount; i++) {
            string fieldName = reader.ReadString ();
            // Fields are matched by name, so their order may differ from the writer's; an unknown
            // name gives a null FieldInfo.
            FieldInfo fieldInfo = type.GetField (fieldName);
            // 还原为具体属性的值
            byte fieldCode = reader.ReadByte ();
            // The tag has already been read here, which is why the field-level Read methods never
            // read their own tag.
            StreamManager.Instance.GetParser (fieldCode).Read (reader, obj, fieldInfo);
        }

        return obj;
    }
}
