using Newtonsoft.Json;
using System;

/// <summary>
/// Vo基类
/// </summary>
[Serializable]
public class BaseVo
{
    /// <summary>
    /// 深拷贝
    /// </summary>
    /// <returns></returns>
    public T Clone<T>()
    {
        // Deep copy by JSON round trip. Only members Json.NET serializes are copied, and T may
        // differ from this type.
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(this));
    }
}
