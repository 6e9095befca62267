/*
 * Stores an enum value as its name string and turns it back into the value with Enum.Parse. The
 * three-argument Write puts EnumCode in front of the name, but Read expects the caller to have
 * consumed that tag already.
 */
using System;
using System.IO;
using System.Reflection;
//时间5年2月5日 
//枚举类型序列化
public class StreamEnumParser : IStreamParser
{
    public void Write (BinaryWriter writer, object vo, FieldInfo info) {
        writer.Write (StreamFieldType.EnumCode);
        // ToString gives the member name, a comma list for combined flags, or the number for an
        // unnamed value; Enum.Parse accepts all three forms.
        string enumValue = info.GetValue (vo).ToString ();
        writer.Write (enumValue);
    }

    public void Read (BinaryReader reader, object vo, FieldInfo info) {
        string enumName = reader.ReadString ();
        Enum resultEnum = (Enum) Enum.Parse (info.FieldType, enumName);
        info.SetValue (vo, resultEnum);
    }

    public void Write (BinaryWriter writer, object vo) {
        Enum enumV = (Enum) vo;
        string enumValue = enumV.ToString ();
        writer.Write (enumValue);
    }

    public object GetValue (BinaryReader reader, Type type) {
        string enumName = reader.ReadString ();
        object resultEnum = Enum.Parse (type, enumName);
        return resultEnum;
    }
}
