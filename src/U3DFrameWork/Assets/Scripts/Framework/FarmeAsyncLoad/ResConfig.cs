/// <summary>
/// 资源路径配置
/// </summary>
public static class ResConfig
{
    /// <summary>
    /// 资源根路径(相对Resources目录)
    /// </summary>
    public static string GetResRootPath()
    {
        return "";
    }
}
