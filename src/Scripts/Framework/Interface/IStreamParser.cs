/*
 * Reads and writes values with BinaryReader and BinaryWriter, either as one reflected field of vo
 * or as a whole value by Type.
 */
using System;
using System.IO;
using System.Reflection;

/// <summary>
/// 流数据解析器
/// </summary>
public interface IStreamParser
{
    void Write(BinaryWriter writer, object vo, FieldInfo info);
    void Read(BinaryReader reader, object vo, FieldInfo info);
    void Write(BinaryWriter writer, object vo);
    object GetValue(BinaryReader reader, Type type);
}
